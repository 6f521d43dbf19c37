/*
 * Handles a ShowShopMainDialogContext by passing its currency and required amount to
 * ShowCurrencyPackages on the main dialog supplied at construction.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers.ContextHandlers
{
    public class ShopMainDialogContextHandler : DialogContextHandler<ShowShopMainDialogContext>
    {
        private readonly MainDialog mainDialog;
        
        public ShopMainDialogContextHandler(MainDialog mainDialog)
        {
            this.mainDialog = mainDialog;
        }
        
        protected override void HandleContext(ShowShopMainDialogContext context)
        {
            mainDialog.ShowCurrencyPackages(context.CurrencyToShow, context.RequiredAmount);
        }
    }
}
