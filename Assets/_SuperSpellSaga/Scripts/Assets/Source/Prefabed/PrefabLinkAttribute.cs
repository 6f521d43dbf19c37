using System;

namespace Assets.Source.Prefabed
{
    /// <summary>
    /// Marks a serialized field that holds an instance of a linked prefab, so the editor keeps the
    /// instance in step with its prefab. It has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class PrefabLinkAttribute : Attribute
    {
    }
}
