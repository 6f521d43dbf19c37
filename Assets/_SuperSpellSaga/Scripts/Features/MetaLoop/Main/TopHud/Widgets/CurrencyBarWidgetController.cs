/*
 * Keeps the top-hud currency bar's soft, hard, credit and unlock token amounts in step with the
 * player profile, and opens the shop when a currency is clicked. The first controller to awake
 * claims a static Instance; later ones destroy their GameObject and return before subscribing
 * anything. Global signals feed amounts, visuals, interactability, auto-update toggles and token
 * availability, and OnDestroy unsubscribes them. At registration, amounts come from a runtime
 * snapshot while map transitions are scheduled; otherwise they come from the live profile with
 * automatic updates enabled. Per-currency transitions on the widget block amount writes that are
 * not forced.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.RuntimeStates;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.RuntimeStates.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Signals;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Runtime;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Context;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using DG.Tweening;
using GameUtilities.Common.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets
{
    /// <summary>
    /// Handles updating the visuals of the currency bar.
    /// </summary>
    public class CurrencyBarWidgetController : AWidgetController<CurrencyBarWidget>
    {
        /// <summary>
        /// Gets the static instance of the controller.
        /// </summary>
        public static CurrencyBarWidgetController Instance { get; private set; }

        /// <summary>
        /// A notifier for player profile updates.
        /// </summary>
        public PlayerProfileUpdateNotifier UpdateNotifier { get; private set; }

        /// <summary>
        /// An anchor for selectable state.
        /// </summary>
        private AnchoredBool interactionAnchor = new AnchoredBool(true);

        /// <summary>
        /// The duplicate check returns before any subscription. The first controller wires the
        /// widget click callback and subscribes to seven global signals. OnDestroy removes each one
        /// with the same method reference.
        /// </summary>
        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            Widget.OnCurrencyClicked = OnCurrencyClicked;
            GlobalContext.GetSignal<UpdateCurrencyBarSignal>()
                .AddListener(UpdateCurrencyBarVisuals);
            GlobalContext.GetSignal<SetCurrencyBarInteractableSignal>()
                .AddListener(OnSetInteractable);
            GlobalContext.GetSignal<UpdateCurrienciesSignal>()
                .AddListener(OnPlayerProfileUpdated);
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>()
                .AddListener(ToggleAutoUpdate);
            // Subscribes a method of the widget's collect animator directly, so OnDestroy must
            // reach that same animator for the removal to match.
            GlobalContext.GetSignal<AnimateCurrencyCollectionSignal>()
                .AddListener(Widget.CollectAnimator.AnimateCollecting);
            GlobalContext.GetSignal<FeatureStatusChangedSignal>()
                .AddListener(OnFeatureStatusChanged);
            GlobalContext.GetSignal<UpdateCurrencySignal>()
                .AddListener(UpdateCurrency);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Clears Instance only when it points at this object, so destroying a duplicate does
            // not unset the live controller.
            if (Instance == this)
            {
                Instance = null;
            }

            Widget.OnCurrencyClicked = null;
            GlobalContext.GetSignal<UpdateCurrencyBarSignal>()
                .RemoveListener(UpdateCurrencyBarVisuals);
            GlobalContext.GetSignal<SetCurrencyBarInteractableSignal>()
                .RemoveListener(OnSetInteractable);
            GlobalContext.GetSignal<UpdateCurrienciesSignal>()
                .RemoveListener(OnPlayerProfileUpdated);
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>()
                .RemoveListener(ToggleAutoUpdate);
            GlobalContext.GetSignal<AnimateCurrencyCollectionSignal>()
                .RemoveListener(Widget.CollectAnimator.AnimateCollecting);
            GlobalContext.GetSignal<FeatureStatusChangedSignal>()
                .RemoveListener(OnFeatureStatusChanged);
            GlobalContext.GetSignal<UpdateCurrencySignal>()
                .RemoveListener(UpdateCurrency);
        }

        /// <summary>
        /// Passes false, so a currency whose widget slot is in transition keeps the amount it
        /// currently shows.
        /// </summary>
        private void UpdateCurrency(ERewardType type, int amount)
        {
            UpdateAmount(type, amount, false);
        }

        private void OnSetInteractable(object anchor, bool interactable)
        {
            // Stores the flag under the given anchor in the AnchoredBool, which starts as true.
            // OnCurrencyClicked reads the combined result through IsTrue.
            interactionAnchor.SetValue(anchor, interactable);
        }

        private void OnCurrencyClicked(CurrencyDefinition currency)
        {
            // Both the anchored value and the widget must report interactable; otherwise the click
            // does nothing.
            if (!interactionAnchor.IsTrue || !Widget.IsInteractable)
            {
                return;
            }

            DialogControllerService service =
                GlobalContext.GetService<DialogControllerService>();
            // Closes the dialogs in front of MainDialog and passes a shop context that names the
            // clicked currency, with RequiredAmount set to -1.
            service.Controller.CloseDialogsInFront(
                typeof(MainDialog),
                false,
                new ShowShopMainDialogContext
                {
                    CurrencyToShow = currency,
                    RequiredAmount = -1
                });
        }

        /// <summary>
        /// Registers the controller at the CurrencyBarWidget.
        /// </summary>
        /// <param name="widget">The CurrencyBarWidget instance.</param>
        protected override void RegisterAtWidget(CurrencyBarWidget widget)
        {
            base.RegisterAtWidget(widget);

            // The notifier must exist before SetupContent, because the no-transition path calls
            // EnableAutomaticUpdate on it. Reversing the order would throw NullReferenceException
            // on the first registration.
            UpdateNotifier = new PlayerProfileUpdateNotifier();
            UpdateNotifier.UpdateEvent += OnPlayerProfileUpdated;
            SetupContent();
        }

        /// <summary>
        /// Unregisters the controller from the CurrencyBarWidget.
        /// </summary>
        /// <param name="widget">The CurrencyBarWidget instance.</param>
        protected override void UnregisterFromWidget(CurrencyBarWidget widget)
        {
            base.UnregisterFromWidget(widget);

            // Disposes the notifier created in RegisterAtWidget.
            UpdateNotifier.Dispose();
        }

        /// <summary>
        /// Fills the currency bar with the current amounts.
        /// </summary>
        private void SetupContent()
        {
            // Sets token availability first, so the unlock token slot is enabled or disabled
            // before any amount is written.
            UpdateTokenFeature();

            // While the map tab has scheduled transitions, the bar shows the runtime snapshot. It
            // forces each write past widget transitions and returns without enabling automatic
            // updates.
            if (GlobalContext
                .GetModel<IRuntimeStateModel>()
                .GetRuntimeState<MapTabRuntimeState>()
                .ScheduledTransitions.Count > 0)
            {
                PlayerProfileRuntimeState runtimeState
                    = GlobalContext.GetModel<IRuntimeStateModel>()
                        .GetRuntimeState<PlayerProfileRuntimeState>();
                UpdateAmount(
                    ERewardType.SOFT_CURRENCY,
                    runtimeState.Snapshot.SoftCurrency,
                    true);
                UpdateAmount(
                    ERewardType.HARD_CURRENCY,
                    runtimeState.Snapshot.HardCurrency,
                    true);
                UpdateAmount(
                    ERewardType.CREDITS,
                    runtimeState.Snapshot.Credits,
                    true);
                UpdateAmount(
                    ERewardType.UNLOCK_TOKENS,
                    runtimeState.Snapshot.UnlockTokens,
                    true);
                return;
            }

            // With no scheduled transitions, the bar shows the live profile and enables automatic
            // updates, with this controller as the anchor.
            User player = GlobalContext.GetModel<IGameState>()
                .User;
            OnPlayerProfileUpdated(player);
            UpdateNotifier.EnableAutomaticUpdate(this);
        }

        /// <summary>
        /// Serves the UpdateCurrienciesSignal, the notifier's UpdateEvent and the initial setup.
        /// The four writes respect transitions; afterwards the profile's currencies go into the
        /// runtime snapshot and token availability is refreshed.
        /// </summary>
        private void OnPlayerProfileUpdated(User profile)
        {
            UpdateAmount(
                ERewardType.SOFT_CURRENCY,
                (int)profile.SoftCurrency,
                false);
            UpdateAmount(
                ERewardType.HARD_CURRENCY,
                (int)profile.HardCurrency,
                false);
            UpdateAmount(
                ERewardType.CREDITS,
                (int)profile.Credits,
                false);
            UpdateAmount(
                ERewardType.UNLOCK_TOKENS,
                (int)profile.UnlockTokens,
                false);
            // Runs even when a displayed amount was skipped because of a transition, so the
            // snapshot follows the profile rather than what the screen shows.
            GlobalContext.GetModel<IRuntimeStateModel>()
                .GetRuntimeState<PlayerProfileRuntimeState>()
                .ApplyCurrenciesFromProfile(profile);
            UpdateTokenFeature();
        }

        /// <summary>
        /// Acts as the single gate for amount writes. For example, while soft currency is in
        /// transition, a call with ignoreTransition false writes nothing, and a call with true sets
        /// the amount anyway.
        /// </summary>
        private void UpdateAmount(
            ERewardType type,
            int amount,
            bool ignoreTransition)
        {
            if (ignoreTransition || !Widget.IsInTransition(type))
            {
                Widget.SetAmount(type, amount);
            }
        }

        /// <summary>
        /// Works per anchor; SetupContent uses this controller as its own anchor on the same
        /// notifier.
        /// </summary>
        private void ToggleAutoUpdate(object anchor, bool state)
        {
            if (state)
            {
                UpdateNotifier.EnableAutomaticUpdate(anchor);
            }
            else
            {
                UpdateNotifier.DisableAutomaticUpdate(anchor);
            }
        }

        private void UpdateCurrencyBarVisuals(CurrencyBarContext context, bool instant)
        {
            // Passes the context and flag straight to the widget; the controller keeps no visual
            // state.
            Widget.UpdateVisuals(context, instant);
        }

        /// <summary>
        /// Reacts to the status of a feature changing by updating the
        /// currency bar.
        /// </summary>
        /// <param name="feature">
        /// The feature that the update pertains to.
        /// </param>
        /// <param name="status">The new status of the feature.</param>
        private void OnFeatureStatusChanged(
            EFeatures feature,
            EFeatureStatus status)
        {
            // Ignores other features and does not use the passed status, because
            // UpdateTokenFeature reads the status again from FeatureService.
            if (feature == EFeatures.UNLOCK_TOKENS)
            {
                UpdateTokenFeature();
            }
        }

        /// <summary>
        /// Updates token visuals according to the status of their
        /// associated feature.
        /// </summary>
        private void UpdateTokenFeature()
        {
            // Enables the unlock token slot only when the feature's status is UNLOCKED; any other
            // status disables it.
            Widget.SetCurrencyEnabled(
                ERewardType.UNLOCK_TOKENS,
                GlobalContext.GetService<FeatureService>()
                    .HasStatus(
                        EFeatures.UNLOCK_TOKENS,
                        EFeatureStatus.UNLOCKED));
        }
    }
}
