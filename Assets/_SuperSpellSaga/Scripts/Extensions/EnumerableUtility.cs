using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Extensions
{
    public static class EnumerableUtility
    {
        /// <summary>
        /// A shared empty sequence, so no new collection is made for each empty result.
        /// </summary>
        public static IEnumerable<T> Empty<T>()
        {
            return System.Linq.Enumerable.Empty<T>();
        }
    }
}
