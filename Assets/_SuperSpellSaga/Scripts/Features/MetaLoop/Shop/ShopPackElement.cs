/*
 * Displays one purchasable shop package and turns a click on it into a purchase flow.
 * SetShopPackage activates the object, stores the package and initializes the child widgets, and
 * ClearShopPackage hides the object and drops the package, so one element can show different
 * packages over time. A click goes through TryBuy, which checks the package state and
 * connectivity, and then Buy either dispatches a buy signal or opens a details dialog, based on
 * payment type and context. The nested ShopPackStackVisuals follows an observable count and shifts
 * the element by an offset while more than one item is stacked; Relayout gives it the anchor to
 * position against.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.Language;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop
{
    /// <summary>
    /// Common Element for the shop, that includes the button, the icon of the item and the price
    /// </summary>
    public class ShopPackElement : AWidget
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ShopPackElement));

        [SerializeField] protected Button Button;

        [SerializeField] protected PriceTagWidget priceTag;

        [SerializeField] protected ShopPackItemWidget itemWidget;

        [SerializeField] protected ShopPackDescriptionWidget descriptionWidget;

        [Header("Optional"), SerializeField] protected ShopPackStateWidget stateWidget;
        
        [SerializeField] private ShopPackStackVisuals stackVisuals;

        public Meta.Shop.Enums.EShopPlacement ShopPlacement = Meta.Shop.Enums.EShopPlacement.Other;

        private RectTransform _cachedTransform;

        /// <summary>
        /// Set from the package's description category in SetShopPackage; ClearShopPackage leaves
        /// the last value in place.
        /// </summary>
        protected EShopPackageCategory packageType;


        public RectTransform RectTransform
        {
            get
            {
                // The first access fetches the component and later accesses reuse the cached
                // reference.
                return _cachedTransform == null
                    ? _cachedTransform = GetComponent<RectTransform>()
                    : _cachedTransform;
            }
        }

        /// <summary>
        /// Null until SetShopPackage runs and null again after ClearShopPackage; TryBuy handles the
        /// null case.
        /// </summary>
        public IShopPackage ShopPackage { get; private set; }

        public Transform ItemAnchor => itemWidget.Anchor;

        public PriceTagWidget Price => priceTag;
        
        public ShopPackItemWidget Item => itemWidget;

        public ShopPackDescriptionWidget Description => descriptionWidget;

        public ShopPackStateWidget State => stateWidget;

        public ShopPackStackVisuals StackVisuals => stackVisuals;
        

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // The listener is added once, not per package, so TryBuy reads whichever ShopPackage
            // is current when the click happens.
            Button.onClick.AddListener(TryBuy);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            
            // Drops the subscription to the stack count so the observable stops calling into this
            // destroyed widget.
            stackVisuals.Unregister();
        }
        
        // Public interface to SWITCH the package content on a shop pack element (e.g. to pool those objects)
        public virtual void SetShopPackage(IShopPackage shopPackage)
        {
            gameObject.SetActive(true);
            ShopPackage = shopPackage;

            // Reads Description right away, so a null package throws here instead of leaving the
            // element half set up.
            packageType = ShopPackage.Description.Category;
            itemWidget.Initialize();
            descriptionWidget.Initialize();
            // The state widget is optional in the inspector, so it is initialized only when
            // assigned.
            if (stateWidget != null)
            {
                stateWidget.Initialize();
            }
        }
        
        // Public interface to REMOVE the package content on a shop pack element (e.g. to pool those objects)
        public virtual void ClearShopPackage()
        {
            gameObject.SetActive(false);
            ShopPackage = null;
        }

        protected void TryBuy()
        {
            // With no package assigned, the user sees a shop-not-initialized error, and its OK
            // button asks the shop service to reinitialize.
            var shopPackage = ShopPackage;
            if (shopPackage == null)
            {
                var ok = new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, () =>
                {
                    GlobalContext.GetService<IShopService>().ReInit();
                });
                GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.ShopNotInitialized, ok);
                return;
            }

            // Locked, out-of-stock and cooldown packages show a toast and stop; every other state
            // goes on to the connectivity check and Buy.
            var state = shopPackage.State.GetState();
            switch (state)
            {
                case EPackageState.Locked:
                    GlobalContext.GetSignal<ShowToastSignal>()
                        .Dispatch(new UISystem.VOs.ToastVO(new LocalizedText("label_shop_locked")));
                    break;

                case EPackageState.OutOfStock:
                    GlobalContext.GetSignal<ShowToastSignal>()
                        .Dispatch(new UISystem.VOs.ToastVO(new LocalizedText("label_shop_outOfStock")));
                    break;

                case EPackageState.Cooldown:
                    GlobalContext.GetSignal<ShowToastSignal>()
                        .Dispatch(new UISystem.VOs.ToastVO(new LocalizedText("label_shop_itemOnCooldown")));
                    break;

                default:
                    // If the network service reports no connection, the click ends without calling
                    // Buy.
                    if (!GlobalContext.GetService<NetworkService>().InternetReachable(true))
                    {
                        return;
                    }

                    Buy();
                    break;
            }
        }

        protected virtual void Buy()
        {
            // The order of checks matters: free and ad packages are dispatched directly before any
            // context is looked at, so a free spellbook package never opens the spellbook dialog.
            if (ShopPackage.Cost.PaymentType == EShopPaymentType.Free
                || ShopPackage.Cost.PaymentType == EShopPaymentType.Ad)
            {
                // Go for free or free ad
                GlobalContext.GetSignal<BuyShopPackageSignal>().Dispatch(ShopPackage);
            }
            else if (ShopPackage.Context is SpellbookShopPackageContext)
            {
                // Spell book shortcut
                var spellbookContext = new ShopSpellbookContext
                {
                    ShopPackage = ShopPackage
                };
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ShopSpellbookDetailsDialog>(spellbookContext);
            }
            else if (ShopPackage.Context is SpellpointShopPackageContext)
            {
                // Objects shortcut
                var purchaseDialogContext = new ShopPackageDetailsDialog.Context
                {
                    ShopPackage = ShopPackage
                };
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ShopPackageDetailsDialog>(purchaseDialogContext);
            }
            else if (ShopPackage.Context is CurrencyShopPackageContext &&
                     ShopPackage.Cost.PaymentType != EShopPaymentType.IAP)
            {
                // Currency shortcut
                var purchaseDialogContext = new ShopPackageDetailsDialog.Context
                {
                    ShopPackage = ShopPackage
                };
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<ShopPackageDetailsDialog>(purchaseDialogContext);
            }
            else
            {
                // Standard purchase path
                GlobalContext.GetSignal<BuyShopPackageSignal>().Dispatch(ShopPackage);
            }
        }

        /// <summary>
        /// Child widgets lay out first, then the stack offset is applied; a null anchor makes the
        /// stack visuals position through localPosition instead of an anchored origin.
        /// </summary>
        public void Relayout(RectTransform anchor = null)
        {
            itemWidget.Relayout();
            descriptionWidget.Relayout();
            priceTag.Relayout();
            stackVisuals.UpdateBasePosition(this, anchor);
        }

        [Serializable]
        public class ShopPackStackVisuals
        {
            [SerializeField] private GameObject stackVisuals;

            /// <summary>
            /// Offset added to the element's position while a stack is shown, e.g. an origin of
            /// (100, 50) becomes (88, 62).
            /// </summary>
            [SerializeField] private Vector2 StackedPosition = new Vector2(-12f, 12f);

            [SerializeField] private LocalizedTextComponent stackCount;

            /// <summary>
            /// Anchored position taken from the custom anchor at the last UpdateBasePosition call;
            /// null means no anchor was given.
            /// </summary>
            private Vector2? customOrigin;
            private RectTransform rectTransform;

            private bool hasStack;

            private Observable<int> count;

            /// <summary>
            /// Unregisters the previous observable first so only one count drives the visuals, then
            /// applies the current value at once with 0 as the old count.
            /// </summary>
            public void SetStack(Observable<int> count)
            {
                Unregister();

                count.Subscribe(UpdateCount);
                this.count = count;
                UpdateCount(0, count.Value);
            }

            public void Unregister()
            {
                count?.Unsubscribe(UpdateCount);
            }

            public void UpdateBasePosition(ShopPackElement element, RectTransform customAnchor = null)
            {
                // The anchor's position is copied at call time; later moves of the anchor are not
                // followed until Relayout runs again.
                customOrigin = customAnchor != null ? (Vector2?)customAnchor.anchoredPosition : null;

                rectTransform = element.RectTransform;
                UpdatePosition();
            }

            private void UpdatePosition()
            {
                // Before UpdateBasePosition has run there is no transform, so count changes only
                // update the stack object and label.
                if (rectTransform == null)
                {
                    return;
                }

                if (customOrigin.HasValue)
                {
                    rectTransform.anchoredPosition = hasStack
                        ? customOrigin.Value + StackedPosition
                        : customOrigin.Value;
                }
                else
                {
                    // Without a custom origin the element sits at local zero, or at the stacked
                    // offset while a stack is shown.
                    rectTransform.localPosition = hasStack ? (Vector3)StackedPosition : Vector3.zero;
                }
            }

            private void UpdateCount(int oldCount, int newCount)
            {
                // A stack exists only above one item: a count of 3 shows the stack object and the
                // number 3, while 1 or 0 hides it and sets an empty text.
                hasStack = newCount > 1;
                if(stackVisuals != null)
                    stackVisuals.SetActive(hasStack);
                if (stackCount != null)
                {
                    stackCount.SetText(!hasStack ? (ILocalizedText)EmptyText.Instance : new LocalizedNumber(newCount));
                }

                UpdatePosition();
            }
        }

        #region Development

        /// <summary>
        /// Editor action that fills the serialized references from child components; the stack
        /// visuals are not touched and must be set by hand.
        /// </summary>
        [ExposeToEditor("Auto Setup")]
        private void InspectorSetup()
        {
            Button = GetComponentInChildren<Button>();
            priceTag = GetComponentInChildren<PriceTagWidget>();
            itemWidget = GetComponentInChildren<ShopPackItemWidget>();
            descriptionWidget = GetComponentInChildren<ShopPackDescriptionWidget>();
            stateWidget = GetComponentInChildren<ShopPackStateWidget>();
        }

        /// <summary>
        /// Toggles visibility only; the assigned ShopPackage stays in place, unlike
        /// ClearShopPackage.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            gameObject.SetActive(isVisible);
        }

        #endregion
    }
}
