/*
 * Tells the player they lack a currency and offers the shop or cancel. On open it reads the
 * currency and required amount from the context, tints every decoration in the currency's color,
 * and fills the icon, the header and a description that is given the amount. Visiting the shop
 * closes the dialogs in front of MainDialog and hands it a context with the currency and amount.
 * Cancelling only closes this dialog.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.BuyCurrency
{
    public class BuyCurrencyDialog : ADialog
    {
        [SerializeField]
        private LocalizedTextComponent headerTxt;
        [SerializeField]
        private LocalizedTextComponent descriptionTxt;
        [SerializeField]
        private Image currencyIcon;
        [SerializeField]
        private LabelButton visitShopButton;
        [SerializeField]
        private LabelButton cancelButton;
        [SerializeField]
        private Image[] coloredDeco;

        /// <summary>
        /// Both values are kept from OnOpen so OnVisitShop can pass them on to the shop.
        /// </summary>
        private CurrencyDefinition currency;
        private int requiredAmount;

        protected override void InitializeView()
        {
            base.InitializeView();
            visitShopButton.AddListener(OnVisitShop);
            visitShopButton.SetLabel(new LocalizedText("button_gotoShop_currencyDialog"));
            cancelButton.SetLabel(new LocalizedText("button_cancel_currencyDialog"));
            cancelButton.AddListener(OnCancel);
        }
        
        protected override void OnOpen()
        {
            base.OnOpen();
            // A context is required here, since its fields are read without a null check.
            var context = GetContext<BuyCurrencyDialogContext>();
            currency = context.Currency;
            requiredAmount = context.RequiredAmount;

            foreach (var deco in coloredDeco)
            {
                deco.color = currency.Color;
            }

            currencyIcon.sprite = currency.Icon;
            headerTxt.SetText(new LocalizedText(currency.NotEnoughHeaderKey));
            // The required amount is passed along with the description key as a value for the
            // localized text.
            descriptionTxt.SetText(new LocalizedText(currency.NotEnoughDescriptionKey, context.RequiredAmount));
        }

        private void OnVisitShop()
        {
            // Returns to MainDialog by closing whatever is in front of it, handing over the
            // currency and amount for the shop to show.
            dialogController.CloseDialogsInFront(typeof(MainDialog), true, new ShowShopMainDialogContext { CurrencyToShow = currency, RequiredAmount = requiredAmount });
        }

        private void OnCancel()
        {
            RequestClose();
        }
    }
}
