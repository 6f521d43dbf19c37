/*
 * Renders a shop package price as a localized label with an optional icon, and hides itself unless
 * the package can be bought right now. SetPrice picks the text, icon, colour and material from the
 * payment type. It then subscribes to the package state's purchase count, lock flag and cooldown
 * timer, so each change reruns UpdateState. The UILayouter is rebuilt only on explicit calls:
 * after content changes, when the tag becomes visible and when the language changes. Init is
 * idempotent and guards every entry path, so SetPrice or Relayout may arrive before
 * InitializeWidget.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.UI.impl;

#pragma warning disable 649

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    /// <summary>
    /// Init fetches the layouter with GetComponent, so this attribute guarantees the component
    /// exists.
    /// </summary>
    [RequireComponent(typeof(UILayouter))]
    public class PriceTagWidget : AWidget
    {
        [SerializeField] private LocalizedTextComponent priceText;
        [SerializeField] private Transform iconContainer;
        [SerializeField] private Image icon;
        [SerializeField] private Color baseColor = Color.white;
        [SerializeField] private Sprite adIcon;
        [SerializeField] private Material baseMaterial;

        private UILayouter layouter;
        /// <summary>
        /// Set by the first Init call, so the layouter lookup and the auto-layout switch-off happen
        /// only once.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Package state currently subscribed to; null before SetPrice and after
        /// UnregisterFromState.
        /// </summary>
        private ShopPackageState state;

        private void Init()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;
            layouter = GetComponent<UILayouter>();
            //We actually do not want the layouter to autotrigger anytime, because it can be slow, potentially - it should be signaled only when the widget is reconfigured
            //Implementation justification: before, it was manually signaled to do relayout only in setup -> that's a good assumption
            layouter.DisableAutoLayouting();
            
            Relayout();
        }

        protected override void InitializeWidget()
        {
            Init();
            base.InitializeWidget();
            
            // Localized strings change length between languages, so the layout is rebuilt on each
            // language switch.
            GlobalContext.GetSignal<LanguageChangedSignal>().AddListener(Relayout);
        }

        protected override void DestroyWidget()
        {
            GlobalContext.GetSignal<LanguageChangedSignal>().RemoveListener(Relayout);
            UnregisterFromState();

            base.DestroyWidget();
        }

        /// <summary>
        /// Standard practice is to display shop package pricetags in this manner: label, icon. So we will do that
        /// in this context. Maybe in the future there will be special case that must be implement in this widget.
        /// </summary>
        /// <param name="cost"></param>
        /// <param name="packageState"></param>
        public void SetPrice(ShopPackageCost cost, ShopPackageState packageState)
        {
            Init();
            // Drops the subscriptions to any previous state first. Without this, a reused tag
            // would keep reacting to the old package and would stack duplicate handlers.
            UnregisterFromState();

            state = packageState;
            state.PurchaseCount.Subscribe(OnStackSizeChanged);
            state.IsLocked.Subscribe(OnLockedChanged);
            state.CooldownTimer.OnStarted += UpdateState;
            state.CooldownTimer.OnFinished += UpdateState;

            ILocalizedText cost_text;
            switch (cost.PaymentType)
            {
                case EShopPaymentType.Free:
                    cost_text = new LocalizedText("label_shop_price_free");
                    SetContent(null, false, baseColor, baseMaterial);
                    break;
                case EShopPaymentType.Ad:
                    cost_text = new LocalizedText("label_shop_ads_watch");
                    SetContent(adIcon, true, baseColor, baseMaterial);
                    break;
                case EShopPaymentType.IAP:
                    cost_text = new FixedLocalizedText(cost.IapCost);
                    SetContent(null, false, baseColor, baseMaterial);
                    break;
                // Any payment type not listed above is treated as a currency. The amount is shown
                // as a number, and the currency definition supplies the small icon, the text
                // colour and the text material.
                default:
                    cost_text = new LocalizedNumber(cost.Amount, false);
                    var def = GlobalContext.GetService<CurrencyService>().GetCurrencyDefinition(cost.PaymentType);
                    SetContent(def.SmallIcon, false, def.Color, def.TextMaterial);
                    break;
            }

            priceText.SetText(cost_text);

            // Applies visibility right away, because the subscriptions only fire on later changes.
            UpdateState();
        }

        private void UpdateState()
        {
            // Hides the whole tag for every state other than Purchaseable, such as locked,
            // cooldown or out of stock. It reads state, so it relies on SetPrice having run.
            SetVisible(state.GetState() == EPackageState.Purchaseable);
        }

        private void OnLockedChanged(bool old, bool now)
        {
            UpdateState();
        }

        private void OnStackSizeChanged(int old, int now)
        {
            UpdateState();
        }

        private void UnregisterFromState()
        {
            if (state != null)
            {
                state.CooldownTimer.OnStarted -= UpdateState;
                state.CooldownTimer.OnFinished -= UpdateState;
                state.IsLocked.Unsubscribe(OnLockedChanged);
                state.PurchaseCount.Unsubscribe(OnStackSizeChanged);
                state = null;
            }
        }

        private void SetContent(Sprite icon, bool iconLeft, Color color, Material material)
        {
            var text = priceText.TextComponent;

            text.color = color;
            text.fontSharedMaterial = material;
            this.icon.sprite = icon;
            // Ad prices put the icon before the label; every other case moves it after the label.
            if (iconLeft)
            {
                iconContainer.SetAsFirstSibling();
            }
            else
            {
                iconContainer.SetAsLastSibling();
            }

            // Free and IAP pass a null sprite, so their icon container is hidden.
            iconContainer.gameObject.SetActive(icon != null);
            Relayout();
        }

        private void SetVisible(bool isVisible)
        {
            Init();
            gameObject.SetActive(isVisible);
            // A hidden tag is not laid out; its rebuild happens when SetVisible(true) shows it
            // again.
            if (isVisible)
            {
                Relayout();
            }
        }

        public void Relayout()
        {
            Init();
            layouter.RebuildLayout(true);
        }
    }
}
