/*
 * Central localization service. Initialize chooses the starting language from the saved option or
 * the device language, falls back to the default if unsupported, and loads it into
 * SmartLocalization's LanguageManager. GetText looks a key up first among dynamic runtime
 * translations for the current language, then in LanguageManager, applies custom tag replacements
 * and string.Format arguments, and returns a |key| marker when nothing is found. ChangeLanguage
 * can save the choice and notify listeners, and it refreshes CurrentCulture, which LocalizedNumber
 * reads. Initialize must run before any lookup, because lookups read currentLanguage.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Exceptions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Options;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using SmartLocalization;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Services
{
    public class LocalizationService : IService
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LocalizationService));
        /// <summary>
        /// Marker substring; only translations that contain it go through the custom tag
        /// replacements.
        /// </summary>
        private readonly string tagIdentifier;
        private readonly List<CustomTag> customTags;

        /// <summary>
        /// Set only inside ChangeLanguage, so it stays null until the first successful language
        /// change.
        /// </summary>
        public CultureInfo CurrentCulture { get; private set; }
        private readonly LanguageProvider provider;
        private readonly DynamicTranslator dynamicTranslator;

        private readonly List<Entities.Language> supportedLanguages;
        private LanguageDefinition currentLanguage;


        public LocalizationService(LocalizationDefinition definition)
        {
            provider = new LanguageProvider(definition.DefaultLanguage, definition.Languages);
            tagIdentifier = definition.TagIdentifier;
            customTags = definition.CustomLocaTags;
            dynamicTranslator = new DynamicTranslator();
        }

        public void Initialize()
        {
            // SmartLocalization's manager is told to survive scene loads before any language is
            // loaded into it.
            LanguageManager.SetDontDestroyOnLoad();
            SetupCurrentLanguage();
        }

        public string RemoveUnsupportedChars(string text)
        {
            return TextValidator.RemoveUnsupportedChars(text);
        }

        public bool ContainsUnsupportedChars(string text)
        {
            return TextValidator.ContainsUnsupportedChars(text);
        }

        public void SetDynamicTranslation(string languageCode, string locaKey, string translation)
        {
            dynamicTranslator.Set(languageCode, locaKey, translation);
        }

        #region Private Helpers

        private void SetupCurrentLanguage()
        {
            //check user device language
            string systemLanguageID = PreciseLocale.GetLanguageID();
            LOGGER.LogInfo("System language id: {0}", systemLanguageID);

            //check if player already has selected a language
            string userLanguage = GlobalContext.GetService<GameOptionsService>()
                .GetOption("langID_v2", systemLanguageID);
            LOGGER.LogInfo("Using language code: {0}", userLanguage);

            LanguageDefinition languageToUse = provider.GetLanguage(userLanguage);

            // The provider can return a definition that is not supported; the default language
            // replaces it here so that ChangeLanguage below accepts the choice.
            if (!languageToUse.IsSupported)
            {
                LOGGER.LogInfo("Language '{0}' is not supported yet. Using default language.",
                    languageToUse.SmartLocaCode);
                languageToUse = provider.GetDefaultLanguage();
            }

            LOGGER.LogInfo("Loading language '{0}'", languageToUse.SmartLocaCode);
            // Both flags are false, so startup sends no LanguageChangedSignal and leaves the saved
            // option unchanged.
            ChangeLanguage(languageToUse, false, false);
        }

        #endregion

        #region Language Code Helpers

        public LanguageDefinition GetCurrentLanguage()
        {
            return currentLanguage;
        }

        public LanguageDefinition GetDefaultLanguage()
        {
            return provider.GetDefaultLanguage();
        }

        public LanguageDefinition GetLanguage(string languageCode)
        {
            return provider.GetLanguage(languageCode);
        }

        public void ChangeLanguage(LanguageDefinition language)
        {
            ChangeLanguage(language, true, true);
        }

        private void ChangeLanguage(LanguageDefinition language, bool dispatchSignal, bool updateOptions)
        {
            // Selecting the current language again does nothing, not even a signal.
            if (language != currentLanguage)
            {
                if (language.IsSupported)
                {
                    // currentLanguage is assigned before the SmartLocalization check. If
                    // LanguageManager lacks that culture, the service still reports the requested
                    // language while the default language's texts are loaded.
                    currentLanguage = language;
                    LOGGER.LogInfo("Language changed to: {0}", language.LanguageName);

                    if (updateOptions)
                        GlobalContext.GetService<GameOptionsService>()
                            .SetOption("langID_v2", language.SmartLocaCode);

                    if (LanguageManager.Instance.IsCultureSupported(currentLanguage.SmartLocaCode))
                        LanguageManager.Instance.ChangeLanguage(language.SmartLocaCode);
                    else
                    {
                        LOGGER.LogInfo("Language {0} not supported by smart loca!", currentLanguage.SmartLocaCode);
                        LanguageManager.Instance.ChangeLanguage(provider.GetDefaultLanguage().SmartLocaCode);
                    }

                    if (dispatchSignal) GlobalContext.GetSignal<LanguageChangedSignal>().Dispatch();

                    // CurrentCulture follows the culture LanguageManager actually loaded, which
                    // may be the default one. For example, language code "en" gives the specific
                    // culture en-US.
                    var languageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
                    CurrentCulture = CultureInfo.CreateSpecificCulture(languageCode);

                    //clear cache to refresh sprites and audio clips
                    Resources.UnloadUnusedAssets();
                }
                else
                    LOGGER.LogWarning("Language not supported: {0}", language.SmartLocaCode);
            }
        }

        #endregion

        #region Loca Text Helpers

        public bool HasText(string key)
        {
            // True if either the dynamic translations or LanguageManager hold the key for the
            // current language.
            return dynamicTranslator.HasTranslation(currentLanguage.LanguageId, key) ||
                   LanguageManager.Instance.HasKey(key);
        }

        public string GetText(string key, params object[] parameters)
        {
            // A dynamic translation overrides LanguageManager text for the same key; on a miss,
            // localizedText is replaced by the LanguageManager value.
            if (!dynamicTranslator.GetTranslation(currentLanguage.LanguageId, key, out var localizedText))
                localizedText = LanguageManager.Instance.GetTextValue(key);

            if (string.IsNullOrEmpty(localizedText))
            {
                // A missing or empty translation is logged as an exception but not thrown; the
                // caller receives the visible marker instead.
                LOGGER.LogException("NotLocalizedException",
                    new NotLocalizedException(key, currentLanguage.SmartLocaCode));
                return GetUnknownKey(key);
            }

            return FormatText(key, localizedText, parameters);
        }

        #endregion

        public IEnumerable<LanguageDefinition> GetAvailableLanguages()
        {
            return provider.GetLanguages();
        }

        #region Private Helpers

        /// <summary>
        /// Tries to format the given text with the provided parameters.
        /// Will handle if arguments are null.
        /// </summary>
        private string FormatText(string key, string localizedText, params object[] parameters)
        {
            // When the marker is absent, building a StringBuilder is skipped and the text keeps
            // its original tags.
            if (localizedText.Contains(tagIdentifier))
            {
                var builder = new StringBuilder(localizedText);
                ApplyCustomTags(builder);
                localizedText = builder.ToString();
            }

            var formattedText = localizedText;

            // Without parameters the text is not passed through string.Format, so literal braces
            // survive. With parameters, a malformed template is logged and the tag-replaced but
            // unformatted text is returned.
            if (parameters != null && parameters.Length > 0)
                try
                {
                    formattedText = string.Format(localizedText, parameters);
                }
                catch
                {
                    LOGGER.LogException("LocalizeException",
                        new TextFormattingFailedException(key, parameters.Length));
                }


            return formattedText;
        }

        private void ApplyCustomTags(StringBuilder builder)
        {
            // Tags are replaced in list order, and each replacement works on the output of the
            // earlier ones.
            foreach (var tagPair in customTags)
            {
                builder.Replace(tagPair.Prefix, tagPair.ReplacementPrefix);
                builder.Replace(tagPair.Suffix, tagPair.ReplacementSuffix);
            }
        }

        private string GetUnknownKey(string key)
        {
            // Wraps a missing key in pipes, so "label_x" shows as "|label_x|" on screen.
            return "|" + key + "|";
        }

        #endregion
    }
}
