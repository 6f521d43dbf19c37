/*
 * Formats a fraction as a bonus percentage. The fraction times 100 becomes a whole-number string
 * that is passed to the label_bonusPercentage template.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedPercentageBonus : ILocalizedText
    {
        private string bonusText;

        public LocalizedPercentageBonus(float bonus)
        {
            SetBonus(bonus);
        }

        public LocalizedPercentageBonus SetBonus(float bonus)
        {
            // The string is computed once per SetBonus call; 0.25 becomes "25", which is shown as
            // "+25" when no service is registered.
            bonusText = (bonus * 100).ToString("N0");
            return this;
        }

        public string Localize()
        {
            var localization = GlobalContext.GetService<LocalizationService>();
            if (localization != null)
            {
                return localization.GetText("label_bonusPercentage", bonusText);
            }

            return "+" + bonusText;
        }
    }
}
