/*
 * Reads and writes local settings through Unity PlayerPrefs. Ints, floats and strings map
 * directly, bools are stored as int 0 or 1, enums as their member name, and byte arrays as Base64
 * strings. The Int, Float, Bool and String setters save at once. SetEnum, SetBytes and Delete
 * leave saving to a later PlayerPrefs.Save.
 */
using System;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Services.api;
using GameUtilities.Persistence.api;
using UnityEngine;

namespace UnityUtilities.Persistence.impl
{
    public class UnityPlayerPrefsService : ILocalStorageReader, IService, ILocalStorageWriter
    {
        public bool HasValue(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        // ------------------------------------------------------------------
        public int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public bool GetBool(string key, bool defaultValue)
        {
            int convertedDefaultValue = Convert.ToInt32(defaultValue);
            // Any non-zero stored int reads as true, e.g. 2 gives true. A missing key falls back
            // to the default through its 0 or 1 form.
            return Convert.ToBoolean(PlayerPrefs.GetInt(key, convertedDefaultValue));
        }

        public string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public byte[] GetBytes(string key)
        {
            if (PlayerPrefs.HasKey(key))
            {
                var base64 = PlayerPrefs.GetString(key);
                // FromBase64String throws FormatException if the stored string is not valid
                // Base64, e.g. for a key written by SetString.
                var bytes = Convert.FromBase64String(base64);
                return bytes;
            }

            return Array<byte>.Empty;
        }

        public T GetEnum<T>(string key, T defaultValue)
        {
            if (PlayerPrefs.HasKey(key))
            {
                var name = PlayerPrefs.GetString(key);
                // Enum.Parse throws if the stored name is not a member of T, e.g. after that
                // member is renamed.
                var result = (T) Enum.Parse(typeof(T), name);
                return result;
            }

            return defaultValue;
        }

        // ------------------------------------------------------------------
        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }

        public void SetBool(string key, bool value)
        {
            int convertedValue = Convert.ToInt32(value);
            PlayerPrefs.SetInt(key, convertedValue);
            PlayerPrefs.Save();
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public void SetEnum<T>(string key, T value)
        {
            // A non-enum T logs a warning and stores nothing.
            if (typeof(T).IsEnum)
            {
                // The member name is stored, so reordering members keeps saved values readable but
                // renaming them does not.
                PlayerPrefs.SetString(key, value.ToString());
            }
            else
            {
                Debug.LogWarning($"Can not save the enum value of key '{key}' because the type '{typeof(T).Name}' is not an enum!");
            }
        }

        public void SetBytes(string key, byte[] bytes)
        {
            var value = Convert.ToBase64String(bytes);
            PlayerPrefs.SetString(key, value);
        }

        public void Delete(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
}
