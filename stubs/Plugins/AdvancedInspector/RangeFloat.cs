// Stand-in for Advanced Inspector (RangeFloat): an inclusive float range edited in the inspector.
using System;

namespace AdvancedInspector
{
    [Serializable]
    public struct RangeFloat
    {
        public float min;
        public float max;

        public RangeFloat(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
