/*
 * Maps a language code to one of a fixed set of language definitions. The definitions and a
 * fallback are given at construction and never change. GetLanguage narrows the set by language id
 * and then by region. When nothing fits, it falls back step by step and ends at the provider's
 * default language.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization
{
    public class LanguageProvider
    {
        /// <summary>
        /// Returned by GetLanguage only when no definition in the list shares the requested
        /// language id.
        /// </summary>
        private readonly LanguageDefinition defaultLanguage;
        private readonly List<LanguageDefinition> languages;

        public LanguageProvider(LanguageDefinition defaultLanguage, List<LanguageDefinition> languages)
        {
            this.defaultLanguage = defaultLanguage;
            this.languages = languages;
        }

        public IEnumerable<LanguageDefinition> GetLanguages()
        {
            // Returns the stored list itself, not a copy, so a caller that casts it back to a List
            // can change the provider's contents.
            return languages;
        }

        public LanguageDefinition GetDefaultLanguage()
        {
            return defaultLanguage;
        }

        /// <summary>
        /// Converts the string with LanguageCode.Convert and then runs the same matching as the
        /// LanguageCode overload.
        /// </summary>
        public LanguageDefinition GetLanguage(string languageCode)
        {
            return GetLanguage(LanguageCode.Convert(languageCode));
        }

        public LanguageDefinition GetLanguage(LanguageCode languageCode)
        {
            // Language id is the first filter, so a region match in another language never counts.
            List<LanguageDefinition> matching = languages.FindAll(inList => inList.LanguageId == languageCode.LanguageId);
            // Among definitions with the same language id, takes the first one that lists the
            // requested region id.
            LanguageDefinition matched = matching.Find(inList => inList.LanguageCodes.Contains(languageCode.RegionId));

            if (matched == null)
            {
                // If no definition lists the region, takes the one flagged as the default for that
                // language.
                matched = matching.Find(inList => inList.IsDefaultLanguage);
            }

            if (matched == null)
            {
                if (matching.Count > 0)
                {
                    // If none is flagged, the first definition with the language id wins, so list
                    // order matters here.
                    matched = matching[0];
                }
                else
                {
                    matched = defaultLanguage;
                }
            }

            return matched;
        }
    }
}
