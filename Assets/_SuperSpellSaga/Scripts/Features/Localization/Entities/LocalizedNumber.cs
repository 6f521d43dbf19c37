/*
 * Caches an integer as a culture-formatted string, with an optional plus sign. The cache is
 * rebuilt only when the number or the prefix flag actually changes, so Localize just returns the
 * cached text. Format can also be called statically. The cached text reflects the service's
 * CurrentCulture at the time it was built, so it does not follow a later language change until the
 * value or flag changes.
 */
using JetBrains.Annotations;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedNumber : ILocalizedText
    {
        private int number;
        private string numberText;
        private bool showPrefix;

        public LocalizedNumber(int number, bool withPrefix = false)
        {
            this.number = number;
            showPrefix = withPrefix;

            UpdateText();
        }

        /// <summary>
        /// Returns this so calls can be chained; setting the same number skips reformatting.
        /// </summary>
        public LocalizedNumber SetNumber(int newNumber)
        {
            if (newNumber != number)
            {
                number = newNumber;

                UpdateText();
            }

            return this;
        }

        public LocalizedNumber SetPrefix(bool withPrefix)
        {
            if (withPrefix != showPrefix)
            {
                showPrefix = withPrefix;

                UpdateText();
            }

            return this;
        }

        public string Localize()
        {
            return numberText;
        }

        private void UpdateText()
        {
            numberText = Format(number, showPrefix);
        }

        public static string Format(int value, bool showPrefix)
        {
            // A LocalizationService must be registered here, because its result is used without a
            // null check.
            var culture = GlobalContext.GetService<LocalizationService>().CurrentCulture;
            // Hack to replace non breaking white space with normal space until it's fixed in loca.
            var text = string.Format(culture, "{0:n0}", value).Replace("\u00A0", " ");
            // The "n0" format groups thousands with no decimals, so 12345 under en-US gives
            // "12,345", or "+12,345" with the prefix; zero and negative values never get a plus
            // sign.
            if (showPrefix && value > 0) text = "+" + text;
            return text;
        }
    }
}
