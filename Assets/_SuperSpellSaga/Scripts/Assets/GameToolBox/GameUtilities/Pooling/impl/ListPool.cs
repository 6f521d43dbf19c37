/*
 * Lends out reusable lists of one element type from a static pool of ten. Lists are cleared both
 * when they are returned and when they are handed out, so a borrowed list always starts empty.
 * Callers must return a list only when they are done with it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    public static class ListPool<TElementType>
    {
        private static readonly InternalPool pool = new InternalPool(10);


        public static List<TElementType> Get()
        {
            return pool.Get();
        }

        /// <summary>
        /// Capacity is only raised. A list with capacity 4 becomes 16 for Get(16) but stays 4 for
        /// Get(2).
        /// </summary>
        public static List<TElementType> Get(int capacity)
        {
            var list = pool.Get();
            list.Capacity = Mathf.Max(capacity, list.Capacity);
            return list;
        }

        public static List<TElementType> GetCopy(List<TElementType> source)
        {
            var list = pool.Get();
            list.AddRange(source);
            return list;
        }

        /// <summary>
        /// Beyond ten pooled lists, extra returned lists are dropped.
        /// </summary>
        public static void Pool(List<TElementType> instance)
        {
            pool.Pool(instance);
        }

        private class InternalPool : AObjectPool<List<TElementType>>
        {
            public InternalPool(int capacity) : base(capacity)
            {
            }

            protected override void BeforePool(List<TElementType> instance)
            {
                base.BeforePool(instance);
                instance.Clear();
            }

            protected override void BeforeGet(List<TElementType> instance)
            {
                base.BeforeGet(instance);
                instance.Clear();
            }

            protected override List<TElementType> CreateInstance()
            {
                return new List<TElementType>();
            }
        }
    }
}
