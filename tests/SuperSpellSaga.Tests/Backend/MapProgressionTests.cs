using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AreaUnlock;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SuperSpellSaga.Tests.Backend
{
    /// <summary>
    /// Map progression by play, from a returning player's start: a won match's answer carries the
    /// account's next stage or area, and the game's menu takes it as the map and its dialogs show it.
    /// </summary>
    [Collection("GlobalContext")]
    public class MapProgressionTests
    {
        private const string MapTab = "DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/";

        /// <summary>
        /// On stage 2-1 with half its points, a won random match brings them to the stage's points:
        /// the account is on stage 2-2 with its points anew, and back in the menu the new stage's
        /// slot holds its quest, which the map opens (no longer a locked preview).
        /// </summary>
        [Fact]
        public void AWinThatReachesTheStagesPointsMovesToTheNextStage()
        {
            using (PlayerRun run = PlayerRun.Returning("climber"))
            {
                JObject account = run.Backend.Accounts.Find("climber");
                run.Backend.Accounts.NextArea(account);
                account["stagePoints"] = 50;
                MatchReward reward = null;
                GlobalContext.GetSignal<MatchRewardReceivedSignal>().AddListener(received => reward = received);
                Win(run, "fightButtonAudioComponent");
                Frames.RunUntil(() => reward != null, "No match reward.");

                // The answer as the game applied it: the result's map progress reads a new stage from it.
                Assert.Equal(21, reward.Reward.PreviousProfileState.WorldState.StageId);
                Assert.Equal(22, reward.Reward.NewProfileState.WorldState.StageId);
                Assert.Equal(22, GlobalContext.GetModel<IGameState>().User.StageDefinitionId.Value);
                Assert.Equal(0, (int)account["stagePoints"]);

                // Back in the menu the map plays the move (the stage's unlock), then its slot is tapped.
                Results.ResultTaps.EndVictory();
                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MainMenuContext"), "No menu after the match.");
                Frames.RunUntil(() => Transition() != null && Transition().IsInTransition, "The map played no transition.");
                Frames.RunUntil(() => !Transition().IsInTransition, "The map's transition did not end.");
                Taps taps = new Taps(new StringReader("[WorldContainer]/World(Clone)/maps1/MapSlot_2_2"));
                Frames.RunUntil(() => { taps.Deliver(); return Frames.Open<QuestDetailsDialog>() != null; }, "The new stage's quest did not open.");
            }
        }

        /// <summary>
        /// The first area's boss falls: the account is on the second area's first stage, its points
        /// and the boss damage anew; back in the menu the map's transition opens the area unlock
        /// dialog for the second area, which a tap closes.
        /// </summary>
        [Fact]
        public void AWonAreaBossFightOpensTheNextArea()
        {
            using (PlayerRun run = PlayerRun.Returning("boss-beater", account => account["areaBossDamage"] = 0.5))
            {
                JObject account = run.Backend.Accounts.Find("boss-beater");
                Win(run, "fightButtonAudioComponent", "areaBossWidget/bossFightButton");
                Frames.RunUntil(() => GlobalContext.GetModel<IGameState>().User.AreaDefinitionId.Value == 2, "The won boss fight did not open the next area.");
                Assert.Equal(21, (int)account["stageDefinitionId"]);
                Assert.Equal(0, (int)account["stagePoints"]);
                Assert.Equal(0f, (float)account["areaBossDamage"]);

                Results.ResultTaps.EndVictory();
                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MainMenuContext"), "No menu after the match.");
                Frames.RunUntil(() => Frames.Open<AreaUnlockDialog>() != null, "The area unlock dialog did not open.");
                Frames.RunUntil(() => Frames.Open<AreaUnlockDialog>().GetComponentInChildren<ContinueOverlay>() != null, "The area unlock dialog did not ask for a tap.");
                Frames.Tap("DialogController/AreaUnlockDialog(Clone)/clickArea");
                Frames.RunUntil(() => Frames.Open<AreaUnlockDialog>() == null, "The area unlock dialog did not close.");
            }
        }

        /// <summary>
        /// The third area's boss (the same boss as the first two areas') wins: its defeat (the simple
        /// one: the game asks for no user after a lost boss fight) ends on one tap; back in the menu
        /// the map shows the boss's damage on the third area's boss spot, and its fight button takes taps.
        /// </summary>
        [Fact]
        public void ALostAreaBossFightOnTheThirdAreasMapLeavesTheMapUsable()
        {
            using (PlayerRun run = PlayerRun.Returning("third-boss-loser"))
            {
                JObject account = run.Backend.Accounts.Find("third-boss-loser");
                run.Backend.Accounts.NextArea(account);
                run.Backend.Accounts.NextArea(account);
                run.Backend.Accounts.UnlockBossStage(account);
                run.ToTheMenu();
                SuperSpellPlayer user = Screen.DoubleTapTests.BossFight();
                // The boss at half its hit points, then the user falls.
                SuperSpellPlayer boss = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
                boss.SetHitpoints(boss.MaxHitpoints / 2);
                user.SetHitpoints(0);
                GlobalContext.GetSignal<PlayerCheckKilledSignal>().Dispatch(user);

                Frames.Tap(Results.ResultTaps.SimpleDefeat);
                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MainMenuContext"), "No menu after the match.");
                Frames.RunUntil(() => Transition() != null && Transition().IsInTransition, "The map played no transition.");
                Frames.RunUntil(() => !Transition().IsInTransition, "The map's transition did not end.");
                Frames.Tap(MapTab + "fightButtonAudioComponent");
                Frames.RunUntil(() => Taps.Find(MapTab + "areaBossWidget/bossFightButton") != null && Taps.TakesTaps(Taps.Find(MapTab + "areaBossWidget/bossFightButton")),
                    "The fight button offered no boss fight.");
            }
        }

        /// <summary>
        /// From the menu's map tab to a running match; the opponent falls, as a spell's damage and
        /// its kill check make it, and the match finishes through the game and the room server.
        /// </summary>
        internal static void Win(PlayerRun run, params string[] buttons)
        {
            run.ToTheMenu();
            foreach (string button in buttons)
            {
                Frames.Tap(MapTab + button);
            }
            Frames.RunUntil(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed, "No match.");
            SuperSpellPlayer opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
            opponent.SetHitpoints(0);
            GlobalContext.GetSignal<PlayerCheckKilledSignal>().Dispatch(opponent);
        }

        private static MapSnapshotTransitionController Transition()
        {
            return UnityEngine.Object.FindObjectOfType<MapSnapshotTransitionController>();
        }
    }
}
