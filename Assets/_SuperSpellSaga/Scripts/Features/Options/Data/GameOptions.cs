/*
 * Stores options as a serializable list of string key/value pairs so Unity's JsonUtility can
 * round-trip it; typed getters and setters convert ints, floats and bools to and from those
 * strings. Lookups are linear searches by exact key, and a key that is missing, empty or fails to
 * parse yields the caller's default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Options.Data
{
    [Serializable]
    public class GameOptions
    {
        [Serializable]
        private class Entry
        {
            public string Key;
            public string Value;
        }

        [SerializeField]
        private List<Entry> options = new List<Entry>();

        public bool HasOption(string key)
        {
            return (options.Find(inList => inList.Key == key) != null);
        }

        public string GetOption(string key, string defaultValue)
        {
            // Find returns the first matching entry, so with duplicate keys both reads and writes
            // use the first one.
            Entry setting = options.Find(inList => inList.Key == key);
            if (setting == null)
            {
                return defaultValue;
            }
            return setting.Value;
        }

        public void SetOption(string key, string value)
        {
            Entry setting = options.Find(inList => inList.Key == key);
            if (setting == null)
            {
                setting = new Entry();
                setting.Key = key;
                options.Add(setting);
            }
            setting.Value = value;
        }

        public int GetOption(string key, int defaultValue)
        {
            string value = GetOption(key, string.Empty);

            int result = defaultValue;
            // An empty or unparsable string keeps the default; for example a stored "abc" read
            // with default 3 returns 3.
            bool success = !string.IsNullOrEmpty(value) && int.TryParse(value, out result);

            return success ? result : defaultValue;
        }

        public float GetOption(string key, float defaultValue)
        {
            string value = GetOption(key, string.Empty);

            float result = defaultValue;
            bool success = !string.IsNullOrEmpty(value) && float.TryParse(value, out result);

            return success ? result : defaultValue;
        }

        public bool GetOption(string key, bool defaultValue)
        {
            string value = GetOption(key, string.Empty);

            bool result = defaultValue;
            // bool.TryParse ignores case, so the "True" written by Convert.ToString(true) reads
            // back as true.
            bool success = !string.IsNullOrEmpty(value) && bool.TryParse(value, out result);

            return success ? result : defaultValue;
        }

        public void SetOption(string key, bool value)
        {
            SetOption(key, Convert.ToString(value));
        }

        public void SetOption(string key, int value)
        {
            SetOption(key, Convert.ToString(value));
        }

        public void SetOption(string key, float value)
        {
            // Convert.ToString and float.TryParse both use the current culture, so a float reads
            // back only under a culture with the same decimal separator.
            SetOption(key, Convert.ToString(value));
        }

        public void DeleteOption(string key)
        {
            // Removes every entry with this key, duplicates included.
            options.RemoveAll(option => option.Key == key);
        }
    }
}
