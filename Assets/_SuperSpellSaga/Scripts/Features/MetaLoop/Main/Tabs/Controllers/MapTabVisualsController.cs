/*
 * Pushes a player profile snapshot into the map tab's UI. ShowCurrentState builds the snapshot
 * from the global game state's User, and ShowSnapshot fans it out to the currency bar, the map
 * panel's world state, the win count widget and the quest button. Currency amounts change only
 * when the caller passes updateCurrency, so the map can be refreshed without touching the shared
 * currency bar.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Controllers
{
    public class MapTabVisualsController : MonoBehaviour
    {
        [SerializeField] private MapTabPanel mapTabPanel;

        /// <summary>
        /// Builds a new snapshot on each call, so it reflects whatever the user model holds at that
        /// moment.
        /// </summary>
        public void ShowCurrentState(bool updateCurrency)
        {
            ShowSnapshot(new PlayerProfileSnapshot(GlobalContext.GetModel<IGameState>().User), updateCurrency);
        }

        public void ShowSnapshot(PlayerProfileSnapshot snapshot, bool updateCurrency)
        {
            if (updateCurrency)
            {
                UpdateCurrencies(snapshot);
            }

            mapTabPanel.SetState(snapshot.WorldState);
            UpdateWinCount(snapshot.WinCountPoints, snapshot.WinCountTimePassed);
            UpdateQuestButton(snapshot.WorldState.AreaId);
        }

        private void UpdateCurrencies(PlayerProfileSnapshot snapshot)
        {
            CurrencyBarWidgetController.Instance.Widget.SetAmount(ERewardType.SOFT_CURRENCY, snapshot.SoftCurrency);
            CurrencyBarWidgetController.Instance.Widget.SetAmount(ERewardType.HARD_CURRENCY, snapshot.HardCurrency);
            CurrencyBarWidgetController.Instance.Widget.SetAmount(ERewardType.CREDITS, snapshot.Credits);
            CurrencyBarWidgetController.Instance.Widget.SetAmount(ERewardType.UNLOCK_TOKENS, snapshot.UnlockTokens);
        }

        /// <summary>
        /// The count comes from QuestService for the snapshot's current area only.
        /// </summary>
        private void UpdateQuestButton(int areaId)
        {
            mapTabPanel.SetCollectableQuestCount(
                GlobalContext.GetService<QuestService>().GetCollectableQuestCount(areaId));
        }

        /// <summary>
        /// The cooldown shown is 86400 minus the time passed, so 3600 passed gives 82800. Cooldown
        /// and points are set before the state.
        /// </summary>
        private void UpdateWinCount(int winCountPoints, int winCountTimePassed)
        {
            var winCountState = WinCountRewardHelper.GetState(winCountTimePassed, winCountPoints);
            mapTabPanel.WinCountWidget.SetCooldown(86400 - winCountTimePassed);
            mapTabPanel.WinCountWidget.SetCurrentPoints(winCountPoints);
            mapTabPanel.WinCountWidget.SetState(winCountState, true);
        }
    }
}
