using System.Collections.Generic;

namespace ClassExtensions.Extensions
{
    public static class IDictionaryExtensions
    {
        /// <summary>
        /// Returns the value of the key; a missing key first gets a new value added.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = new TValue();
                dictionary.Add(key, value);
            }
            return value;
        }
    }
}
