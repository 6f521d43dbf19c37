/*
 * Stores a fraction as a whole-number percent string. Localize hands it to the label_percentage
 * template, or just appends "%" when no service is registered.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedPercentage : ILocalizedText
    {
        private string percentage;

        public LocalizedPercentage(float percentage, int min = -int.MaxValue, int max = int.MaxValue)
        {
            SetPercentage(percentage, min, max);
        }

        public LocalizedPercentage SetPercentage(float percentage, int min = -int.MaxValue, int max = int.MaxValue)
        {
            // The fraction is scaled by 100, clamped to min..max and then rounded to no decimals:
            // 0.456 becomes 45.6, shown as "46". The bounds default to ±int.MaxValue, which in
            // effect means no clamp.
            this.percentage = Mathf.Clamp(percentage * 100, min, max).ToString("N0");
            return this;
        }
        
        public string Localize()
        {
            var localization = GlobalContext.GetService<LocalizationService>();
            if (localization != null)
            {
                return localization.GetText("label_percentage", percentage);
            }

            return percentage + "%";
        }
    }
}
