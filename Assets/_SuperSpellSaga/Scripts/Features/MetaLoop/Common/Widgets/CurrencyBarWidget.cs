/*
 * A UI bar of currency widgets, each tied to a currency definition, shown and hidden through an
 * Animator. Amounts go to the first widget whose currency's reward type matches. Clicks on any
 * widget are forwarded with that widget's currency to one callback set from outside. SetCurrencies
 * assigns definitions to widgets by position. Show and Hide animate through triggers, or jump
 * straight to the end state when asked to be instant or when the bar is already there.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class CurrencyBarWidget : AWidget
    {
        /// <summary>
        /// Hashes are computed once from parameter and state names, which must match the names in
        /// the Animator controller.
        /// </summary>
        private static class CurrencyBarParams
        {
            public static int Trigger_Show = Animator.StringToHash("Show");
            public static int Trigger_Hide = Animator.StringToHash("Hide");

            /// <summary>
            /// Written by every Show call, so an earlier auto-hide delay never carries over; it
            /// defaults to 0.
            /// </summary>
            public static int Float_AutoHide = Animator.StringToHash("AutoHideDelay");

            public static int Bool_Visible = Animator.StringToHash("Visible");

            public static int State_Shown = Animator.StringToHash("Shown");
            public static int State_Hidden = Animator.StringToHash("Hidden");
        }

        [SerializeField] private RectTransform centerContainer;
        [SerializeField] private List<CurrencyWidget> currencyWidgets;

        private Action<CurrencyDefinition> currencyClickCallback;

        [SerializeField] private Animator animator;

        [SerializeField] private CurrencyCollectAnimator collectAnimator;

        public RectTransform CenterContainer { get { return centerContainer; } }

        public CurrencyCollectAnimator CollectAnimator { get { return collectAnimator; } }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            for (int i = 0; i < currencyWidgets.Count; i++)
            {
                CurrencyWidget currencyWidget = currencyWidgets[i];

                // The lambda ignores its argument and captures currencyWidget. Because that
                // variable is declared inside the loop body, each callback keeps its own widget.
                currencyWidget.SetClickCallback(currency => { OnCurrencyClicked(currencyWidget); });
            }
        }
        
        public void SetCurrencyClickCallback(Action<CurrencyDefinition> callback)
        {
            currencyClickCallback = callback;
        }

        /// <summary>
        /// A reward type with no matching widget is ignored silently.
        /// </summary>
        public void SetAmount(ERewardType type, int amount)
        {
            CurrencyWidget currencyWidget = GetCurrencyWidget(type);
            if (currencyWidget != null)
            {
                currencyWidget.SetAmount(amount);
            }
        }

        public List<CurrencyWidget> GetCurrencyWidgets()
        {
            return currencyWidgets;
        }

        public CurrencyWidget GetCurrencyWidget(CurrencyDefinition currency)
        {
            return GetCurrencyWidget(currency.RewardType);
        }

        /// <summary>
        /// A linear search where the first match wins, returning null if none matches. Every
        /// widget's Currency is dereferenced, so each must have one assigned before this runs.
        /// </summary>
        public CurrencyWidget GetCurrencyWidget(ERewardType currencyType)
        {
            foreach (CurrencyWidget currencyWidget in currencyWidgets)
            {
                if (currencyWidget.Currency.RewardType == currencyType)
                {
                    return currencyWidget;
                }
            }
            
            return null;
        }
        
        private void OnCurrencyClicked(CurrencyWidget currencyWidget)
        {
            // Widgets without a currency do not forward clicks.
            if (currencyWidget.Currency != null)
            {
                currencyClickCallback.TryInvoke(currencyWidget.Currency);
            }
        }
        
        public void SetCurrencies(CurrencyDefinition[] currencies)
        {
            // Only the shorter length is used; e.g. 3 currencies and 2 widgets assign 2, and the
            // third currency is ignored.
            int count = Mathf.Min(currencies.Length, currencyWidgets.Count);

            for (int i = 0; i < count; i++)
            {
                currencyWidgets[i].SetCurrency(currencies[i]);
            }
        }

        public void Show(bool instant = false, float autoHideTime = 0.0f)
        {
            // Reads the current state on layer 0 only.
            bool alreadyVisible = animator.GetCurrentAnimatorStateInfo(0).shortNameHash == CurrencyBarParams.State_Shown;

            animator.SetFloat(CurrencyBarParams.Float_AutoHide, autoHideTime);

            // If the bar is already shown, restarting the Shown state at time 0 avoids replaying
            // the show transition while still applying the new auto-hide delay.
            if (instant || alreadyVisible)
            {
                animator.Play(CurrencyBarParams.State_Shown, 0, 0.0f);
            }
            else
            {
                animator.SetTrigger(CurrencyBarParams.Trigger_Show);
            }
        }

        public void Hide(bool instant = false)
        {
            bool alreadyHidden = animator.GetCurrentAnimatorStateInfo(0).shortNameHash == CurrencyBarParams.State_Hidden;

            // Jumps straight to Hidden when asked to be instant or when the bar is already hidden,
            // so no hide transition is triggered.
            if (instant || alreadyHidden)
            {
                animator.Play(CurrencyBarParams.State_Hidden, 0, 0.0f);
            }
            else
            {
                animator.SetTrigger(CurrencyBarParams.Trigger_Hide);
            }
        }
    }
}
