/*
 * Checks whether an index falls inside a collection: true for 0 through Count - 1, so always false
 * for an empty collection.
 */
using System.Collections.Generic;

namespace UnityUtilities.Extensions
{
    public static class CollectionExtensions
    {
        public static bool IsIndexInRange<T>(this ICollection<T> collection, int index)
        {
            return index >= 0 && index < collection.Count;
        }
    }
}
