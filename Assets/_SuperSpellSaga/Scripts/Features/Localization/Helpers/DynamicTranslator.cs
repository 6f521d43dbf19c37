/*
 * Keeps runtime translations in a two-level map from language code to loca key to text.
 * LocalizationService consults this map before LanguageManager. Set creates a language bucket on
 * first use and overwrites an existing entry. Remove deletes a key from every language. Looking up
 * an unknown language or key reports that no translation exists.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Helpers
{
    public class DynamicTranslator
    {
        private class Language
        {
            private readonly Dictionary<string, string> translations;

            public Language()
            {
                translations = new Dictionary<string, string>();
            }

            public void Set(string locaKey, string translation)
            {
                // The indexer replaces an existing translation for the same key instead of
                // throwing on duplicates.
                translations[locaKey] = translation;
            }

            public bool Get(string locaKey, out string translation)
            {
                return translations.TryGetValue(locaKey, out translation);
            }

            public bool HasTranslation(string locaKey)
            {
                return translations.ContainsKey(locaKey);
            }

            public void Remove(string locaKey)
            {
                translations.Remove(locaKey);
            }
        }

        private readonly Dictionary<string, Language> languages;

        public DynamicTranslator()
        {
            languages = new Dictionary<string, Language>();
        }

        public void Set(string languageCode, string locaKey, string translation)
        {
            // A language bucket is created lazily on the first translation for that code.
            if (!languages.TryGetValue(languageCode, out var language))
            {
                language = new Language();
                languages.Add(languageCode, language);
            }

            language.Set(locaKey, translation);
        }

        /// <summary>
        /// Deletes the key across all languages; a language bucket is kept even if this leaves it
        /// empty.
        /// </summary>
        public void Remove(string locaKey)
        {
            foreach (var language in languages.Values)
            {
                language.Remove(locaKey);
            }
        }

        public bool HasTranslation(string languageCode, string locaKey)
        {
            // False for an unknown language as well as for a known language that lacks the key.
            return languages.TryGetValue(languageCode, out var language) && language.HasTranslation(locaKey);
        }

        public bool GetTranslation(string languageCode, string locaKey, out string translation)
        {
            if (languages.TryGetValue(languageCode, out var language))
            {
                // For a known language without the key, TryGetValue returns false and sets
                // translation to null.
                return language.Get(locaKey, out translation);
            }

            // An unknown language yields false with an empty string rather than null.
            translation = string.Empty;
            return false;
        }
    }
}
