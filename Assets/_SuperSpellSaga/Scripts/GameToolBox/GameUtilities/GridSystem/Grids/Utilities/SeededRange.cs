using System;

namespace GameToolBox.GameUtilities.GridSystem.Grids.Utilities
{
    /// <summary>
    /// Random numbers from a seed: the same seed gives the same sequence.
    /// </summary>
    public class SeededRange
    {
        private readonly Random random;

        public SeededRange(int seed)
        {
            random = new Random(seed);
        }

        /// <summary>
        /// A number from min (inclusive) to max (exclusive); min when the range is empty.
        /// </summary>
        public int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }

            return random.Next(min, max);
        }
    }
}
