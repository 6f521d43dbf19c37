/*
 * Static lookup of instances by string name, one dictionary per closed type T, because static
 * fields exist per constructed generic type.
 */
using System.Collections.Generic;

namespace GameUtilities.Communication.Registries.impl
{
   public static class NamedSingletonRegistry<T>
    {
        private static readonly Dictionary<string, T> entries;

        static NamedSingletonRegistry()
        {
            entries = new Dictionary<string, T>();
        }

        public static void Bind(string name, T instance)
        {
            // Indexer assignment replaces an existing entry silently, unlike Registry.Bind.
            entries[name] = instance; 
        }

        public static T Get(string name)
        {
            return Get(name, default(T));
        }

        public static T Get(string name, T defaultValue)
        {
            T value;
            // An unknown name yields defaultValue; the one-argument overload passes default(T).
            if (!entries.TryGetValue(name, out value))
            {
                value = defaultValue;
            }

            return value;
        }

        public static void Dispose()
        {
            // Only empties the table; entries are not disposed.
            entries.Clear();
        }
    }
}
