/*
 * Dialog context holding a currency definition and a required amount, with no behavior of its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
    public class ShowShopMainDialogContext : IDialogContext
    {
        public CurrencyDefinition CurrencyToShow { get; set; }
        public int RequiredAmount { get; set; }
    }
}
