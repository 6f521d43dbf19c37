/*
 * Dialog that shows one shop package's name, details and cost, and lets the player buy it or close
 * the dialog. A new Context carrying a package fills the view. The buy button dispatches a
 * purchase signal with that package and closes, leaving the purchase to the signal's listeners.
 * One of two detail widgets is shown, depending on the package's context type.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    public class ShopPackageDetailsDialog : ADialog
    {
        [SerializeField] private LocalizedTextComponent headerTxt;
        [SerializeField] private LocalizedTextComponent descriptionTxt;

        [SerializeField] private Gradient2 backgroundGradient;

        [SerializeField] private ShopCostButton buyButton;
        [SerializeField] private BaseButton closeButton;

        [SerializeField] private Button backgroundLayer;

        [SerializeField] private SpellpointPackageDetailsWidget spellPointDetails;
        [SerializeField] private CurrencyPackageDetailsWidget currencyDetails;

        private IShopPackage shopPackage;

        protected override void InitializeView()
        {
            base.InitializeView();

            // Buttons are wired once here. A tap on the background layer closes the dialog just
            // like the close button.
            buyButton.AddListener(OnBuyClicked);
            closeButton.AddListener(RequestClose);
            backgroundLayer.onClick.AddListener(RequestClose);
        }

        private void OnBuyClicked()
        {
            // Sends the package stored by the most recent Setup.
            GlobalContext.GetSignal<BuyShopPackageSignal>().Dispatch(shopPackage);
            RequestClose();
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            Context context = GetContext<Context>();
            // A missing context or package returns early and leaves whatever the view showed
            // before.
            if (context == null)
            {
                return;
            }

            if (context.ShopPackage == null)
            {
                return;
            }

            Setup(context.ShopPackage);
        }

        private void Setup(IShopPackage shopPackage)
        {
            this.shopPackage = shopPackage;

            headerTxt.SetText(shopPackage.Description.Name.Create());
            // The body uses the description's Details text, not its Description text.
            descriptionTxt.SetText(shopPackage.Description.Details.Create());

            buyButton.SetCost(shopPackage.Cost);

            // Activates exactly one details widget for each known context type. For any other
            // context type, neither widget's active state changes.
            if (this.shopPackage.Context is CurrencyShopPackageContext currencyPackageContext)
            {
                spellPointDetails.gameObject.SetActive(false);
                currencyDetails.gameObject.SetActive(true);
                currencyDetails.SetPackage(shopPackage, currencyPackageContext);
            }
            else if (this.shopPackage.Context is SpellpointShopPackageContext spellPackageContext)
            {
                currencyDetails.gameObject.SetActive(false);
                spellPointDetails.gameObject.SetActive(true);
                spellPointDetails.SetPackage(shopPackage, spellPackageContext);
            }
        }

        /// <summary>
        /// Passed to the dialog to choose the package it shows. A null package makes
        /// OnContextChanged skip Setup.
        /// </summary>
        public class Context : IDialogContext
        {
            public IShopPackage ShopPackage;
        }
    }
}
