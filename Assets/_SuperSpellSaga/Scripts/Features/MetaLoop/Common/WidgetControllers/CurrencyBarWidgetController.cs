/*
 * Keeps a currency bar widget's soft and hard currency amounts up to date. On registration it
 * creates a profile update notifier and then picks a data source. If the rewards runtime state
 * holds received rewards, the bar shows the amounts stored in the profile runtime state's
 * snapshot, and automatic updates stay off. Otherwise it shows the current user profile and turns
 * automatic updates on. Each profile update writes amounts only to widgets not in transition, then
 * copies the profile's currencies into the profile runtime state. The notifier is disposed on
 * unregister.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.RuntimeStates;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.WidgetControllers
{
    public class CurrencyBarWidgetController : AWidgetController<CurrencyBarWidget>
    {
        public PlayerProfileUpdateNotifier UpdateNotifier { get; set; }

        protected override void RegisterAtWidget(CurrencyBarWidget widget)
        {
            base.RegisterAtWidget(widget);

            // A new notifier is made on each registration. The handler is attached before
            // SetupContent, which may enable automatic updates on it.
            UpdateNotifier = new PlayerProfileUpdateNotifier();
            UpdateNotifier.UpdateEvent += OnPlayerProfileUpdated;

            SetupContent();
        }

        protected override void UnregisterFromWidget(CurrencyBarWidget widget)
        {
            base.UnregisterFromWidget(widget);
            // Disposes the notifier created in RegisterAtWidget, so registration must come first
            // or UpdateNotifier is null here.
            UpdateNotifier.Dispose();
        }

        private void SetupContent()
        {
            IRuntimeStateModel runtimeStateModel = GlobalContext.GetModel<IRuntimeStateModel>();
            RewardsRuntimeState rewardsRuntimeState = runtimeStateModel.GetRuntimeState<RewardsRuntimeState>();

            // Pending received rewards select the snapshot path; e.g. one received reward shows
            // the snapshot amounts instead of the live profile.
            if (rewardsRuntimeState.ReceivedRewards.Count > 0)
            {
                SetupPreviousProgress();
            }
            else
            {
                SetupCurrentProgress();
            }
        }
        
        private void SetupCurrentProgress()
        {
            IGameState gameState = GlobalContext.GetModel<IGameState>();
            User profile = gameState.User;

            // Pushes the current profile once by hand, so the bar is filled before any automatic
            // update arrives.
            OnPlayerProfileUpdated(profile);

            UpdateNotifier.EnableAutomaticUpdate(this);
        }

        private void SetupPreviousProgress()
        {
            IRuntimeStateModel runtimeStateModel = GlobalContext.GetModel<IRuntimeStateModel>();
            PlayerProfileRuntimeState profileRuntimeState = runtimeStateModel.GetRuntimeState<PlayerProfileRuntimeState>();

            Widget.SetAmount(ERewardType.SOFT_CURRENCY, profileRuntimeState.Snapshot.SoftCurrency);
            Widget.SetAmount(ERewardType.HARD_CURRENCY, profileRuntimeState.Snapshot.HardCurrency);
        }

        private void OnPlayerProfileUpdated(User profile)
        {
            CurrencyWidget softCurrency = Widget.GetCurrencyWidget(ERewardType.SOFT_CURRENCY);
            // Widgets still in transition are skipped, so a running amount change is not
            // overwritten by the new total.
            if (!softCurrency.IsInTransition)
            {
                Widget.SetAmount(ERewardType.SOFT_CURRENCY, (int) profile.SoftCurrency);
            }

            CurrencyWidget hardCurrency = Widget.GetCurrencyWidget(ERewardType.HARD_CURRENCY);
            if (!hardCurrency.IsInTransition)
            {
                Widget.SetAmount(ERewardType.HARD_CURRENCY, (int) profile.HardCurrency);
            }

            IRuntimeStateModel runtimeStateModel = GlobalContext.GetModel<IRuntimeStateModel>();
            PlayerProfileRuntimeState profileRuntimeState = runtimeStateModel.GetRuntimeState<PlayerProfileRuntimeState>();

            // This runs even when both widgets were skipped, so the runtime state always takes the
            // latest profile currencies.
            profileRuntimeState.ApplyCurrenciesFromProfile(profile);
        }
    }
}
