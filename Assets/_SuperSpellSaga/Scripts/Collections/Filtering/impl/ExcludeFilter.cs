/*
 * Filters out one value and accepts every other.
 */
using System.Collections.Generic;
using Collections.Filtering.api;

namespace Collections.Filtering.impl
{
    /// <summary>
    /// Accepts everything but the one excluded value.
    /// </summary>
    public class ExcludeFilter<T> : IFilter<T>
    {
        private readonly T excluded;

        public ExcludeFilter(T excluded)
        {
            this.excluded = excluded;
        }

        public bool Accepts(T data)
        {
            // The default comparer uses the type's own equality, so null matches null.
            return !EqualityComparer<T>.Default.Equals(data, excluded);
        }
    }
}
