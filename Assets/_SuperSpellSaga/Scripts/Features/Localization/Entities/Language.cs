/*
 * Pairs a language definition with a culture object and exposes the definition's codes and display
 * name as read-only properties. The stored culture is kept but is not read by any member here.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using SmartLocalization;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class Language
    {
        private readonly LanguageDefinition definition;
        private readonly SmartCultureInfo culture;

        public Language(LanguageDefinition definition, SmartCultureInfo culture)
        {
            this.definition = definition;
            this.culture = culture;
        }

        public string SmartLocaCode => definition.SmartLocaCode;
        public string Name => definition.LanguageName;
        public string BackendCode => definition.BackendCode;
    }
}
