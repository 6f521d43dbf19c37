/*
 * Dialog that shows a spellbook shop package and lets the player buy it. InitializeView wires the
 * buy and info buttons once, and OnOpen repopulates everything each time from the
 * ShopSpellbookContext. Spellbook-specific sections (3D visuals, details line, spell point counts,
 * gold, info widget) are filled only when the package context is a SpellbookShopPackageContext.
 * Buying dispatches a BuyShopPackageSignal carrying the package and then closes the dialog, and
 * closing destroys the spellbook visuals spawned under the anchor.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.Common;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    /// <summary>
    /// A dialog for showing details of an <see cref="IShopPackage" />.
    /// </summary>
    public class ShopSpellbookDetailsDialog : ADialog
    {
        [SerializeField]
        private Transform spellbookAnchor;
        [SerializeField]
        private LocalizedTextComponent headerLocaTxt;
        [SerializeField]
        private LocalizedTextComponent areaTxt;
        [SerializeField]
        private LocalizedTextComponent totalSpellPointsTxt;
        [SerializeField]
        private LocalizedTextComponent eliteSpellPointsTxt;
        [SerializeField]
        private LocalizedTextComponent ultimateSpellPointsTxt;
        [SerializeField]
        private LocalizedTextComponent goldAmountTxt;
        [SerializeField]
        private LocalizedTextComponent detailsTxt;
        [SerializeField]
        private GameObject detailsContainer;
        [SerializeField]
        private GameObject guaranteedUnlockVisuals;
        [SerializeField]
        private GameObject goldVisuals;
        [SerializeField]
        private ShopCostButton buyButton;
        [SerializeField]
        private BaseButton infoButton;
        [SerializeField]
        private SpellbookInfoWidget infoWidget;
        [SerializeField]
        private UILayouter contentLayouter;
        [SerializeField]
        private SpellbookVisualsBuilder spellbookBuilder;

        protected override void InitializeView()
        {
            base.InitializeView();
            buyButton.AddListener(OnButtonClicked);
            infoButton.AddListener(OnInfoButtonClicked);
            // The info widget's GameObject is switched on and then hidden via Hide, so its
            // visibility is handled by the widget itself and Toggle can later show it.
            infoWidget.gameObject.SetActive(true);
            infoWidget.Hide();
            // Automatic layouting stays off; OnOpen triggers one explicit rebuild after all texts
            // and sections have been set.
            contentLayouter.DisableAutoLayouting();
        }

        private void OnInfoButtonClicked()
        {
            infoWidget.Toggle(this);
        }

        protected override void OnClose()
        {
            spellbookAnchor.DestroyChildren();
            base.OnClose();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            ShopSpellbookContext context = GetContext<ShopSpellbookContext >();
            // On a missing context or package it returns before setting buy button visibility and
            // rebuilding the layout.
            if (context == null || context.ShopPackage == null)
            {
                return;
            }

            IShopPackage package = context.ShopPackage;
            headerLocaTxt.SetText(package.Description.Name.Create());
            areaTxt.SetText(package.Description.Description.Create());
            buyButton.SetCost(package.Cost);

            // Clearing the anchor before building keeps exactly one spellbook model under it, even
            // if the dialog is reopened without passing through OnClose.
            spellbookAnchor.DestroyChildren();
            // For other context types only the header, description text and cost are updated.
            if (package.Context is SpellbookShopPackageContext spellbookContext)
            {
                spellbookBuilder.Build(spellbookContext.Type, spellbookContext.Hero, spellbookContext.Mana, spellbookAnchor);
                SetupDetails(spellbookContext);
                SetupSpellpointAmounts(spellbookContext);
                SetupSoftCurrency(spellbookContext);
                infoWidget.Configure(spellbookContext);
            }

            buyButton.SetVisible(context.AllowBuying);

            contentLayouter.RebuildLayout(true);
        }

        private void SetupSoftCurrency(SpellbookShopPackageContext context)
        {
            // Gold is shown only for a positive amount; zero or a negative value hides the whole
            // gold section.
            if (context.SoftCurrency > 0)
            {
                goldAmountTxt.SetText(new LocalizedNumber(context.SoftCurrency));
                goldVisuals.SetActive(true);
            }
            else
            {
                goldVisuals.SetActive(false);
            }
        }

        private void SetupSpellpointAmounts(SpellbookShopPackageContext context)
        {
            totalSpellPointsTxt.SetText(new LocalizedNumber(context.GetTotalSpellPoints()));
            // MinimalPoints is read by position, index 2 for elite and index 3 for ultimate; with
            // a length of 3 only the elite text is updated and the ultimate text keeps its current
            // value.
            if (context.MinimalPoints.Length >= 3)
            {
                eliteSpellPointsTxt.SetText(new LocalizedNumber(context.MinimalPoints[2]));
            }
            
            if (context.MinimalPoints.Length >= 4)
            {
                ultimateSpellPointsTxt.SetText(new LocalizedNumber(context.MinimalPoints[3]));
            }
        }

        private void SetupDetails(SpellbookShopPackageContext context)
        {
            // The details line is built from whichever of three labels apply, joined by a space;
            // for example, HasUnlock true, Hero null and Mana set yields the unlock and mana
            // labels, and the container shows. If none apply, the container is hidden.
            bool isActive = false;
            LocalizedTextChain builder = new(" ");
            if (context.HasUnlock)
            {
                isActive = true;
                builder.Add(new LocalizedText("label_shop_spellbook_unlock"));
            }

            if (context.Hero != null)
            {
                isActive = true;
                builder.Add(new LocalizedText("label_shop_spellbook_hero"));
            }

            if (context.Mana != null)
            {
                isActive = true;
                builder.Add(new LocalizedText("label_shop_spellbook_mana"));
            }

            if (isActive)
            {
                detailsTxt.SetText(builder);
                detailsContainer.SetActive(true);
            }
            else
            {
                detailsContainer.SetActive(false);
            }

            // The unlock visuals follow HasUnlock on their own, independent of whether the details
            // container is shown.
            guaranteedUnlockVisuals.SetActive(context.HasUnlock);
        }

        private void OnButtonClicked()
        {
            // The context is fetched again at click time rather than kept from OnOpen; without one
            // no purchase signal is sent, but the dialog closes either way.
            ShopSpellbookContext context = GetContext< ShopSpellbookContext >();
            if (context != null)
            {
                BuyShopPackageSignal signal = GlobalContext.GetSignal<BuyShopPackageSignal>();
                signal.Dispatch(context.ShopPackage);
            }

            RequestClose();
        }
    }
}
