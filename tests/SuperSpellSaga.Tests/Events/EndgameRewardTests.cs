using System;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SuperSpellSaga.Tests.Events
{
    /// <summary>
    /// The endgame's season from the backend stand-in: shown on the map, its reward generated once it ends.
    /// </summary>
    [Collection("GlobalContext")]
    public class EndgameRewardTests
    {
        [Fact]
        public void AnEndgamePlayersSeasonShowsAndItsRewardIsGeneratedIntoAMapSlotWhenItEnds()
        {
            using (PlayerRun run = PlayerRun.Returning("events-endgame"))
            {
                // Past the "Unlock endgame" cheat.
                Assert.True(run.Backend.Accounts.UnlockEndgame(run.Backend.Accounts.Find("events-endgame")));
                // The season has ended: its reward is pending for the account.
                ((JObject)run.Backend.Events["events"][0])["end"] = 0;
                string generated = null;
                run.ToTheMenu();
                GlobalContext.GetSignal<GameEventRewardGeneratedSignal>().AddListener(id => generated = id);
                GameEventService events = GlobalContext.GetService<GameEventService>();
                RunUntil(() => events.CurrentEvent != null && events.CurrentEvent.EventStatus == EventStatus.RewardPending, "The season did not show.");
                RunUntil(() => generated == "season-1", "The season's reward was not generated.");
                Assert.Contains(GlobalContext.GetModel<IGameState>().User.MapSlots, slot => slot.HasActiveMapReward()
                    && slot.ActiveMapReward.SeasonId == "season-1" && slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.SEASON_END_REWARD);
            }
        }

        /// <summary>The game asks for its events once 10 s have passed in the menu, for a pending reward after 30 s.</summary>
        private static void RunUntil(Func<bool> until, string failure)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(30);
            while (!until())
            {
                Assert.True(DateTime.UtcNow < deadline, failure);
                UnityEngine.Engine.Frame();
                System.Threading.Thread.Sleep(2);
            }
        }
    }
}
