/*
 * Drives the top-hud currency bar: four currency widgets in a fixed order, an Animator for showing
 * and hiding, and a collect animator exposed to other code. Soft, hard and credit clicks are
 * forwarded through OnCurrencyClicked, while unlock token clicks open a tooltip instead.
 * UpdateVisuals maps a CurrencyBarContext onto Show or Hide. Depending on the current state, each
 * of these either snaps the Animator to a state or triggers a transition. The Animator's exit
 * event from the hidden state clears the auto-hide delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets
{
    public class CurrencyBarWidget : AWidget, IAnimationStateEventListener
    {
        [SerializeField] 
        private Widgets widgets;
        [SerializeField]
        private AWidget unlockTokenTooltip;
        [SerializeField] 
        private Animator animator;
        [SerializeField]
        private CurrencyCollectAnimator collectAnimator;

        public Action<CurrencyDefinition> OnCurrencyClicked;

        public CurrencyCollectAnimator CollectAnimator => collectAnimator;

        /// <summary>
        /// Set by Show to true only when the bar is visible and not dimmed.
        /// </summary>
        public bool IsInteractable { get; private set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            widgets.Soft.SetClickCallback(OnPurchaseableCurrencyClicked);
            widgets.Hard.SetClickCallback(OnPurchaseableCurrencyClicked);
            widgets.Credits.SetClickCallback(OnPurchaseableCurrencyClicked);
            widgets.UnlockTokens.SetClickCallback(ShowUnlockTokenTooltip);
        }

        /// <summary>
        /// Tracks whether the bar was last asked to be shown; Show and Hide use it to choose
        /// between snapping and animating.
        /// </summary>
        private bool visible;

        public void SetAmount(ERewardType type, int amount)
        {
            CurrencyWidget widget = GetCurrencyWidget(type);
            if (widget != null) widget.SetAmount(amount);
        }

        public void SetCurrencyEnabled(ERewardType type, bool enabled)
        {
            GetCurrencyWidget(type)?.SetEnabled(enabled);
        }

        public bool IsInTransition(ERewardType currencyType)
        {
            CurrencyWidget widget = GetCurrencyWidget(currencyType);
            return widget != null && widget.IsInTransition;
        }

        /// <summary>
        /// Searches linearly in Soft, Hard, Credits, UnlockTokens order and returns the first
        /// widget whose currency matches. If none matches it returns null, and SetAmount and
        /// SetCurrencyEnabled then do nothing while IsInTransition reports false.
        /// </summary>
        public CurrencyWidget GetCurrencyWidget(ERewardType currencyType)
        {
            foreach (CurrencyWidget widget in widgets)
                if (widget.Currency.RewardType == currencyType)
                    return widget;

            return null;
        }

        private void OnWidgetClicked(CurrencyDefinition currency)
        {
            OnCurrencyClicked?.Invoke(currency);
        }

        /// <summary>
        /// A null context, or one whose IsVisible is explicitly false, hides the bar. IsVisible
        /// true or null goes to Show, where null keeps the current visibility but still applies
        /// dimming and auto-hide.
        /// </summary>
        public void UpdateVisuals(CurrencyBarContext context, bool instant)
        {
            if (context == null || (context.IsVisible.HasValue && !context.IsVisible.Value))
            {
                Hide(instant);
                return;
            }

            Show(context.IsVisible, context.IsDimmed, context.AutoHide, instant);
        }

        private void Show(bool? isVisible, bool isDimmed, float autoHide, bool instant)
        {
            animator.SetFloat(Params.Float_AutoHide, autoHide);
            Dim(isDimmed);

            if (isVisible.HasValue)
            {
                // Example: if the bar is already visible and is asked to show again, isPlaying is
                // true, so the Animator restarts at Shown instead of firing the toggle trigger
                // again.
                bool isPlaying = visible || animator.GetCurrentAnimatorStateInfo(0).shortNameHash == Params.State_Shown;
                visible = isVisible.Value;
                animator.SetBool(Params.Bool_Visible, isVisible.Value);
                if (instant || isPlaying)
                {
                    animator.Play(Params.State_Shown, 0, 0);
                    // Advancing by float.Epsilon applies the Play call at once instead of waiting
                    // for the next Animator update.
                    animator.Update(float.Epsilon);
                }
                else
                    animator.SetTrigger(Params.Trigger_ToggleVisible);
            }

            IsInteractable = visible && !isDimmed;
        }

        private void Hide(bool instant = false)
        {
            animator.SetBool(Params.Bool_Visible, false);
            animator.SetFloat(Params.Float_AutoHide, 0);
            Dim(false);

            // When the bar wasn't visible or already sits in the Hidden state, it snaps to Hidden
            // instead of triggering the hide transition.
            bool shouldSkip = !visible ||
                              animator.GetCurrentAnimatorStateInfo(0).shortNameHash == Params.State_Hidden;

            if (instant || shouldSkip)
            {
                animator.Play(Params.State_Hidden, 0, 0);
                animator.Update(float.Epsilon);
            }
            else
                animator.SetTrigger(Params.Trigger_ToggleVisible);

            Dim(false);
            visible = false;
        }

        private void Dim(bool state)
        {
            foreach (CurrencyWidget widget in widgets)
                widget.SetDimmed(state);
        }

        public void OnStateEventOccured(EAnimatorStateEventTypes stateEventTypes, int stateShortNameHash)
        {
            // Clears the auto-hide delay when the Animator leaves its Hidden state.
            if (stateEventTypes == EAnimatorStateEventTypes.OnAnimatorStateExit && stateShortNameHash == Params.State_Hidden)
            {
                animator.SetFloat(Params.Float_AutoHide, 0);
            }
        }

        /// <summary>
        /// Takes a currency only to match the click callback; the tooltip shown does not depend on
        /// it.
        /// </summary>
        private void ShowUnlockTokenTooltip(CurrencyDefinition currency)
        {
            unlockTokenTooltip.GetWidgetVisualier<PopupWidgetVisualizer>().Show(this, false);
        }

        private void OnPurchaseableCurrencyClicked(CurrencyDefinition currency)
        {
            OnCurrencyClicked?.Invoke(currency);
        }

        /// <summary>
        /// Enumerates in a fixed order, so Dim and GetCurrencyWidget always visit Soft, Hard,
        /// Credits, then UnlockTokens.
        /// </summary>
        [Serializable]
        private class Widgets : IEnumerable<CurrencyWidget>
        {
            public CurrencyWidget Soft;
            public CurrencyWidget Hard;
            public CurrencyWidget Credits;
            public CurrencyWidget UnlockTokens;

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public IEnumerator<CurrencyWidget> GetEnumerator()
            {
                yield return Soft;
                yield return Hard;
                yield return Credits;
                yield return UnlockTokens;
            }
        }

        /// <summary>
        /// The Animator parameter and state names are hashed once, when the class is first used, so
        /// each call compares ints instead of strings.
        /// </summary>
        public static class Params
        {
            public static int Trigger_ToggleVisible = Animator.StringToHash("ToggleVisible");
            public static int Float_AutoHide = Animator.StringToHash("AutoHideDelay");
            public static int Bool_Visible = Animator.StringToHash("Visible");
            public static int State_Shown = Animator.StringToHash("Shown");
            public static int State_Hidden = Animator.StringToHash("Hidden");
        }
    }
}
