using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Helpers
{
    /// <summary>
    /// Marks a property or field as holding a loca key; IsRequired tells whether it must be set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LocaKeyAttribute : Attribute
    {
        public readonly bool IsRequired;

        public LocaKeyAttribute(bool isRequired = true)
        {
            IsRequired = isRequired;
        }
    }
}
