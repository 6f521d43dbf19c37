// Stand-in for Advanced Inspector (RangeInt): an inclusive int range edited in the inspector.
using System;

namespace AdvancedInspector
{
    [Serializable]
    public struct RangeInt
    {
        public int min;
        public int max;

        public RangeInt(int min, int max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
