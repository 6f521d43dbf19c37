/*
 * Fills a purchase button with a package's cost. The label is always the buy text, while the
 * amount, currency icon and purchasable flag follow the payment type. Free and IAP costs are
 * always purchasable; currency costs are purchasable only when the owned amount covers the price.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    /// <summary>
    /// Purchase button that displays cost in usual way.
    /// </summary>
    public class ShopCostButton : LabelWithCurrencyButton
    {
        /// <summary>
        /// Text shown for free packages; OverrideFreeText replaces it, and the new text applies
        /// only to later SetCost calls.
        /// </summary>
        private ILocalizedText freeText = new LocalizedText("label_shop_price_free");

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            SetLabel(new LocalizedText("label_shop_buy"));
        }

        public void OverrideFreeText(ILocalizedText text)
        {
            freeText = text;
        }

        public void SetCost(ShopPackageCost cost)
        {
            if (cost.PaymentType == EShopPaymentType.Free)
            {
                SetAmount(freeText);
                SetCurrency(null);
                SetPurchaseable(true);
            }
            else if (cost.PaymentType == EShopPaymentType.IAP)
            {
                SetAmount(new FixedLocalizedText(cost.IapCost));
                SetCurrency(null);
                SetPurchaseable(true);
            }
            else
            {
                SetCurrency(GlobalContext.GetService<CurrencyService>().GetCurrencyDefinition(cost.PaymentType));
                // For example, a cost of 100 with 80 owned disables purchase, while 100 owned
                // enables it.
                SetPurchaseable(GlobalContext.GetService<CurrencyService>().GetCurrencyAmount(cost.PaymentType) >= cost.Amount);
                SetAmount(cost.Amount);
            }
        }
    }
}
