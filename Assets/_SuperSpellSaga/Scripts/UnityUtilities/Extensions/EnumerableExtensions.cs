/*
 * Counts, in a single pass, the items the predicate accepts. The predicate is called once per item
 * in enumeration order, and an empty sequence gives 0.
 */
using System;
using System.Collections.Generic;

namespace UnityUtilities.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// How many items the predicate accepts.
        /// </summary>
        public static int GetCount<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var count = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    count++;
                }
            }
            return count;
        }
    }
}
