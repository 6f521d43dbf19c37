/*
 * Pools every element of a list, array or sequence in order, so each one passes the pool's own
 * validity, duplicate and capacity checks.
 */
using Assets.GameToolBox.GameUtilities.Pooling.api;
using System.Collections.Generic;

namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    public static class IObjectPoolExtensions
    {
        /// <summary>
        /// With the list and array overloads, foreach uses the list's struct enumerator and array
        /// indexing instead of an interface enumerator.
        /// </summary>
        public static void Pool<T>(this IObjectPool<T> pool, List<T> instances)
        {
            foreach (var instance in instances)
            {
                pool.Pool(instance);
            }
        }

        public static void Pool<T>(this IObjectPool<T> pool, T[] instances)
        {
            foreach (var instance in instances)
            {
                pool.Pool(instance);
            }
        }

        public static void Pool<T>(this IObjectPool<T> pool, IEnumerable<T> instances)
        {
            foreach (var instance in instances)
            {
                pool.Pool(instance);
            }
        }
    }
}
