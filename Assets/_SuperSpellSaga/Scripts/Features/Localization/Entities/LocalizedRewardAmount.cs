/*
 * Turns a reward amount into display text: each Localize call formats the amount stored at that
 * moment and passes it with the label_rewardAmount key to the LocalizationService fetched from
 * GlobalContext.
 */
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities {
    public class LocalizedRewardAmount : ILocalizedText
    {
        private const string locaKey = "label_rewardAmount";

        private int amount;

        public LocalizedRewardAmount ( int amount )
        {
            this.amount = amount;
        }

        public void SetAmount ( int amount )
        {
            this.amount = amount;
        }

        public string Localize ()
        {
            string amountStr = LocalizedNumber.Format ( amount, false );
            var localizationService = GlobalContext.GetService <LocalizationService> ();
            // With no LocalizationService available, the formatted number alone is returned, so
            // the amount still shows without its label.
            return localizationService != null ? localizationService.GetText ( locaKey, amountStr ) : amountStr;
        }
    }
}
