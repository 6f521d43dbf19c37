// Stand-in for Advanced Inspector (RangeValue): the inspector limits of a range field; only read by the editor.
using System;

namespace AdvancedInspector
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RangeValueAttribute : Attribute
    {
        public RangeValueAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float Min { get; private set; }

        public float Max { get; private set; }
    }
}
