// Stand-in for the Unity engine: PlayerPrefs (kept in memory).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static readonly object s_Lock = new object();

        private static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                if (key != null && s_Values.TryGetValue(key, out v) && v is T) return (T)v;
                return defaultValue;
            }
        }

        private static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (s_Lock) s_Values[key] = value;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, string.Empty); }

        public static bool HasKey(string key)
        {
            lock (s_Lock) return key != null && s_Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock) if (key != null) s_Values.Remove(key);
        }

        public static void DeleteAll()
        {
            lock (s_Lock) s_Values.Clear();
        }

        public static void Save() { }

        internal static void ResetAll() { DeleteAll(); }
    }
}
