using System.Collections;
using System.Collections.Generic;
using Collections.Filtering.api;

namespace Collections.Filtering.impl
{
    /// <summary>
    /// A view on a collection that only lets values the filter accepts be added; everything else
    /// is passed through to the wrapped collection.
    /// </summary>
    public class FilteredCollection<T> : ICollection<T>
    {
        private readonly ICollection<T> collection;
        private readonly IFilter<T> filter;

        public FilteredCollection(ICollection<T> collection, IFilter<T> filter)
        {
            this.collection = collection;
            this.filter = filter;
        }

        public int Count
        {
            get { return collection.Count; }
        }

        public bool IsReadOnly
        {
            get { return collection.IsReadOnly; }
        }

        /// <summary>
        /// Values the filter rejects are dropped.
        /// </summary>
        public void Add(T item)
        {
            if (filter.Accepts(item))
            {
                collection.Add(item);
            }
        }

        public void Clear()
        {
            collection.Clear();
        }

        public bool Contains(T item)
        {
            return collection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            collection.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            return collection.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return collection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
