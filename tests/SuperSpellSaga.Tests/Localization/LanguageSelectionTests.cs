/*
 * Builds three language definitions in code and checks how LanguageProvider maps device language
 * strings onto them. English is the global default, and of the two Portuguese entries the Portugal
 * one is its language's default. A known region picks its own entry, an unknown region or a bare
 * language falls back to that language's default entry, and an unknown language falls back to the
 * global default.
 */
using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Features.Localization;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Localization
{
    /// <summary>
    /// Which configured language a device language string selects.
    /// </summary>
    public class LanguageSelectionTests
    {
        /// <summary>
        /// The tests compare with Assert.Same, so the provider must return these exact instances.
        /// </summary>
        private readonly LanguageDefinition english = Language("en", false, "us");
        private readonly LanguageDefinition portugal = Language("pt", true, "pt");
        private readonly LanguageDefinition brazil = Language("pt", false, "br");

        private LanguageProvider Provider()
        {
            // English is passed both as the global default and as a member of the list.
            return new LanguageProvider(english, new List<LanguageDefinition> { english, portugal, brazil });
        }

        [Fact]
        public void DeviceRegionPicksTheMatchingEntryOfItsLanguage()
        {
            // "PT_br" uses upper case and an underscore yet still selects the br entry.
            Assert.Same(brazil, Provider().GetLanguage("PT_br"));
        }

        [Fact]
        public void UnknownRegionFallsBackToTheLanguagesDefaultEntry()
        {
            // The unknown region and the bare language both land on the entry marked isDefault.
            Assert.Same(portugal, Provider().GetLanguage("pt-AO"));
            Assert.Same(portugal, Provider().GetLanguage("pt"));
        }

        [Fact]
        public void UnknownLanguageFallsBackToTheGlobalDefault()
        {
            Assert.Same(english, Provider().GetLanguage("ja-JP"));
        }

        /// <summary>
        /// Fills the serialized fields the way the engine's asset loader would.
        /// </summary>
        private static LanguageDefinition Language(string languageId, bool isDefault, params string[] regionCodes)
        {
            // Created through ScriptableObject.CreateInstance, the way Unity requires for this
            // type.
            var language = ScriptableObject.CreateInstance<LanguageDefinition>();
            Set(language, "languageId", languageId);
            Set(language, "isDefaultLanguage", isDefault);
            Set(language, "languageCodes", new List<string>(regionCodes));
            Set(language, "isSupported", true);
            return language;
        }

        private static void Set(object target, string field, object value)
        {
            // Sets a private instance field by name; a wrong name makes GetField return null and
            // the call throw.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
