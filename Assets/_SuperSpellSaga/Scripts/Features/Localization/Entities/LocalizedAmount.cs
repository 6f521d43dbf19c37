/*
 * Holds a loca key and an integer amount, both replaceable after construction. Each Localize call
 * resolves them through the global LocalizationService, passing the amount as the only format
 * argument.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Entities
{
    public class LocalizedAmount : ILocalizedText
    {
        private string locaKey;
        private int amount;

        public LocalizedAmount(string locaKey, int amount)
        {
            this.locaKey = locaKey;
            this.amount = amount;
        }

        public void SetLocaKey(string locaKey)
        {
            this.locaKey = locaKey;
        }

        public void SetAmount(int amount)
        {
            this.amount = amount;
        }

        public string Localize()
        {
            var localization = GlobalContext.GetService<LocalizationService>();
            if (localization != null)
            {
                return localization.GetText(locaKey, amount);
            }

            // Without a registered service the key is ignored and only the bare number is
            // returned, so 5 becomes "5".
            return amount.ToString();
        }
    }
}
