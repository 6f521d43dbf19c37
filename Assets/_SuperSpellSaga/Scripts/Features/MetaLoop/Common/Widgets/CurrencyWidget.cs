/*
 * Displays a currency amount as a rounded localized number and forwards presses on its click area
 * to a registered callback, passing along the current currency definition. InitializeWidget resets
 * the animator to enabled and undimmed and subscribes the click listener. DestroyWidget removes
 * that listener again, so the two calls stay paired. New amounts arrive through the UpdateText
 * override of AmountWidget.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class CurrencyWidget : AmountWidget
    {
        /// <summary>
        /// Receives the widget's current currency definition when the click area is pressed.
        /// </summary>
        public delegate void ClickDelegate(CurrencyDefinition currency);

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Image currencyIcon;
        [SerializeField]
        private LocalizedTextComponent amountTxt;
        [SerializeField]
        private CurrencyFlowAnimator flowAnimator;
        [SerializeField]
        private Button clickArea;
        [SerializeField]
        private CurrencyDefinition currency;

        public CurrencyFlowAnimator FlowAnimator => flowAnimator;

        public CurrencyDefinition Currency => currency;

        private ClickDelegate clickCallback;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            SetEnabled(true);
            SetDimmed(false);

            // Reassigns the serialized currency through SetCurrency only when one was set in the
            // Inspector; otherwise a later SetCurrency call supplies it.
            if (currency != null)
            {
                SetCurrency(currency);
            }

            clickArea.onClick.AddListener(OnClick);
        }

        protected override void DestroyWidget()
        {
            clickArea.onClick.RemoveListener(OnClick);
            base.DestroyWidget();
        }

        public void SetCurrency(CurrencyDefinition currency)
        {
            this.currency = currency;
        }

        public void SetClickCallback(ClickDelegate callback)
        {
            clickCallback = callback;
        }

        private void OnClick()
        {
            // Does nothing when no callback is registered, and passes null if no currency was ever
            // set.
            clickCallback?.Invoke(Currency);
        }

        public void SetDimmed(bool isDimmed)
        {
            animator.SetBool(AnimatorParameters.IsDimmed, isDimmed);
        }

        public void SetEnabled(bool isEnabled)
        {
            animator.SetBool(AnimatorParameters.IsEnabled, isEnabled);
        }

        protected override void UpdateText(float amount)
        {
            // Fractional amounts are rounded to an integer before display, e.g. 12.6 is shown as
            // 13.
            var amountRounded = Mathf.RoundToInt(amount);
            amountTxt.SetText(new LocalizedNumber(amountRounded));
        }
        
        /// <summary>
        /// Animator parameter names are hashed once here, so the setters avoid a string lookup on
        /// every call.
        /// </summary>
        private static class AnimatorParameters
        {
            public static readonly int IsDimmed = Animator.StringToHash("IsDimmed");
            public static readonly int IsEnabled = Animator.StringToHash("IsEnabled");
        }
    }
}
