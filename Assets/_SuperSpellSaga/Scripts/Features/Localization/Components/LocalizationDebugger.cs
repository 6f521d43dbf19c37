/*
 * An inspector helper for testing localization at runtime. Each action gets the
 * LocalizationService from GlobalContext and forwards to it: switching the language, pushing the
 * serialized dynamic translations, logging one key's text, and listing the available languages.
 * The serialized fields only supply arguments for these calls. The component keeps no other state.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Components
{
    public class LocalizationDebugger : MonoBehaviour
    {
        /// <summary>
        /// The language used by the parameterless ChangeLanuage action. The ChangeLanguage overload
        /// ignores this field and takes its argument instead.
        /// </summary>
        [SerializeField] private LanguageDefinition language;
        /// <summary>
        /// Each entry becomes one SetDynamicTranslation call, in array order. The language is
        /// passed as a raw string, not as a LanguageDefinition.
        /// </summary>
        [SerializeField] private DynamicEntry[] dynamicEntries;
        /// <summary>
        /// The key that LogTranslation resolves through GetText.
        /// </summary>
        [SerializeField] private string locaKey;

        [System.Serializable]
        private class DynamicEntry
        {
            public string Language;
            public string Key;
            public string Translation;
        }

        public void ChangeLanguage(LanguageDefinition language)
        {
            GlobalContext.GetService<LocalizationService>().ChangeLanguage(language);
        }

        [ExposeToEditor]
        private void SetDynamicTranslations()
        {
            foreach (var dynamicEntry in this.dynamicEntries)
            {
                GlobalContext.GetService<LocalizationService>().SetDynamicTranslation(dynamicEntry.Language, dynamicEntry.Key, dynamicEntry.Translation);
            }
        }
        
        [ExposeToEditor]
        private void LogTranslation()
        {
            Debug.LogFormat("Translation of {0}: {1}", this.locaKey, GlobalContext.GetService<LocalizationService>().GetText(this.locaKey));
        }

        [ContextMenu("Change Language")]
        [ExposeToEditor("Change Language")]
        public void ChangeLanuage()
        {
            ChangeLanguage(this.language);
        }

        [ExposeToEditor("List Languages")]
        public void ListLanguages()
        {
            Debug.Log("Languages:");
            // Prints one tab-indented display name per available language, between the header and
            // the dashed separator.
            foreach (var language in GlobalContext.GetService<LocalizationService>().GetAvailableLanguages())
            {
                Debug.Log("\t" + language.LanguageName);
            }

            Debug.Log("----------------");
        }
    }
}
