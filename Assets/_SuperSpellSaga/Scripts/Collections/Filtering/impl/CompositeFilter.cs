using System.Collections.Generic;
using Collections.Filtering.api;

namespace Collections.Filtering.impl
{
    /// <summary>
    /// Accepts when every inner filter accepts, so with no filters everything passes. Subclasses
    /// may combine the filters differently.
    /// </summary>
    public class CompositeFilter<T> : IFilter<T>
    {
        protected readonly List<IFilter<T>> filters = new List<IFilter<T>>();

        public void Add(IFilter<T> filter)
        {
            filters.Add(filter);
        }

        public virtual bool Accepts(T data)
        {
            foreach (var filter in filters)
            {
                if (!filter.Accepts(data))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
