using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Helpers
{
    /// <summary>
    /// Marks a property as holding a loca key; IsRequired tells whether it must be set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LocaKeyAttribute : Attribute
    {
        public readonly bool IsRequired;

        public LocaKeyAttribute(bool isRequired)
        {
            IsRequired = isRequired;
        }
    }
}
