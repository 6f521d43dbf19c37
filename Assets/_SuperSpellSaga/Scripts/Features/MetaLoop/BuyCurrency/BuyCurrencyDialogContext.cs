/*
 * Holds the currency the player is short of and the amount required; BuyCurrencyDialog reads both
 * on open and passes them on to the shop.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.BuyCurrency
{
    public class BuyCurrencyDialogContext : IDialogContext
    {
        public CurrencyDefinition Currency;
        public int RequiredAmount;

        public BuyCurrencyDialogContext(CurrencyDefinition currency, int requiredAmount)
        {
            this.Currency = currency;
            this.RequiredAmount = requiredAmount;
        }
    }
}
