/*
 * Resolves a loca key with optional parameters through the global LocalizationService. Any
 * parameter that is itself an ILocalizedText is localized first, so texts can nest. Key and
 * parameters can be replaced fluently, and every Localize call resolves them again.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedText : ILocalizedText
    {
        private string key;
        private object[] parameters;

        public LocalizedText()
        {
            // parameters stays null here, so the object localizes to an empty string until SetKey
            // provides a key.
            key = string.Empty;
        }

        public LocalizedText(string key, params object[] parameters)
        {
            this.key = key;
            this.parameters = parameters;
        }

        public string Localize()
        {
            // A null or empty key returns empty text before the service is even looked up.
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            var localization = GlobalContext.GetService<LocalizationService>();
            if (localization != null)
            {
                if (parameters != null && parameters.Length > 0)
                {
                    // A fresh array is filled so that the stored parameters keep their
                    // ILocalizedText objects and can be localized again on later calls, for
                    // example after a language change.
                    object[] localizedParameters = new object[parameters.Length];
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        // localize the parameter if possible, otherwise just pass the parameter through.
                        if (parameters[i] is ILocalizedText localizedText)
                        {
                            localizedParameters[i] = localizedText.Localize();
                        }
                        else
                        {
                            localizedParameters[i] = parameters[i];
                        }
                    }

                    return localization.GetText(key, localizedParameters);
                }
                else
                {
                    // Without parameters the key is passed alone, which makes the service skip
                    // string.Format entirely.
                    return localization.GetText(key);
                }
            }

            // Without a service the raw key is returned, with parameters ignored.
            return key;
        }

        public LocalizedText SetKey(string key)
        {
            this.key = key;
            return this;
        }

        public LocalizedText SetParameters(params object[] parameters)
        {
            this.parameters = parameters;
            return this;
        }
    }
}
