using System;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Events
{
    /// <summary>
    /// The endgame's season from the backend stand-in: shown on the map, its reward generated into
    /// a map slot once it has ended, and collected there by the player's tap.
    /// </summary>
    [Collection("GlobalContext")]
    public class EndgameRewardTests
    {
        [Fact]
        public void AnEndgamePlayersEndedSeasonShowsAndItsRewardIsGeneratedAndCollectedFromItsMapSlot()
        {
            using (PlayerRun run = PlayerRun.Returning("events-endgame"))
            {
                // Past the "Unlock endgame" cheat, after the season's end: its reward is pending.
                Assert.True(run.Backend.Accounts.UnlockEndgame(run.Backend.Accounts.Find("events-endgame")));
                ((JObject)run.Backend.Events["events"][0])["end"] = 0;
                string generated = null;
                run.ToTheMenu();
                GlobalContext.GetSignal<GameEventRewardGeneratedSignal>().AddListener(id => generated = id);
                GameEventService events = GlobalContext.GetService<GameEventService>();
                RunUntil(() => events.CurrentEvent != null && events.CurrentEvent.Id == "season-1" && events.CurrentEvent.EventStatus == EventStatus.RewardPending, "The season did not show.");
                RunUntil(() => generated == "season-1", "The season's reward was not generated.");

                // The endgame area's map slot holds it: the season's reward (30 hard currency).
                User user = GlobalContext.GetModel<IGameState>().User;
                int hard = user.HardCurrency.Amount;
                // The map's world is the root beside the other world widgets' (the player prints its path).
                string slot = Enumerable.Range(0, 10).Select(i => "[WorldContainer][" + i + "]/World(Clone)/maps3/MapSlot_4_1")
                    .First(path => Taps.Find(path) != null && Taps.Find(path).activeInHierarchy);
                taps = new Taps(new StringReader(slot));
                RunUntil(() => user.HardCurrency.Amount == hard + 30, "The season's reward was not collected.");

                // The rewards dialog opens with the season's intro (its chest shown): tapped once it asks
                // for a tap, then the reward's tap closes the dialog, and the menu takes taps again.
                const string Rewards = "DialogController/RewardsDialog(Clone)/";
                RunUntil(() => Taps.Find(Rewards + "introContainer/SeasonRewardIntro(Clone)/continueOverlay")?.activeInHierarchy == true, "The season's intro did not show.");
                Assert.True(Taps.Find(Rewards + "introContainer/SeasonRewardIntro(Clone)/chestContainer/SeasonChest(Clone)").GetComponent<ChestResultAnimator>().Animator.GetBool("IsVisible"));
                taps = new Taps(new StringReader(Rewards + "introContainer/SeasonRewardIntro(Clone)\n" + Rewards + "rewardWidgetContainer/CurrenciesRewardWidget(Clone)/clickArea"));
                RunUntil(() => !UnityEngine.Object.FindObjectsOfType<RewardsDialog>(true).Any(dialog => dialog.IsOpen), "The rewards dialog did not close.");
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[1]");
            }
        }

        private Taps taps;

        /// <summary>
        /// Frames at the device's pace with the player's taps; the game asks for its events once 10 s
        /// have passed in the menu, again for a pending reward after 30 s.
        /// </summary>
        private void RunUntil(Func<bool> until, string failure)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(30);
            while (!until())
            {
                Assert.True(DateTime.UtcNow < deadline, failure);
                Engine.Frame();
                taps?.Deliver();
                System.Threading.Thread.Sleep(2);
            }
        }
    }
}
