using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using _SuperSpellSaga.Scripts.Game.UI;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Xunit;
using Xunit.Abstractions;

namespace SuperSpellSaga.Tests.MatchFlow
{
    /// <summary>
    /// Matches through the game's own flow: the start, the menu, the Game scene the player builds,
    /// the match run by its rules, the result request to the backend stand-in, the result dialog and
    /// the way back to the menu.
    /// </summary>
    [Collection("GlobalContext")]
    public class MatchFlowTests : IDisposable
    {
        private const string MapTab = "DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/";

        private readonly ITestOutputHelper output;

        public MatchFlowTests(ITestOutputHelper output)
        {
            this.output = output;
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }

        [Fact]
        public void ABotMatchFromTheMenuRunsToAWinnerAndReturnsToTheMenu()
        {
            using (PlayerRun run = PlayerRun.Returning("bot-match-player"))
            {
                run.ToTheMenu();
                MainDialogInFront();
                MatchResultVO finished = null;
                MatchReward reward = null;
                bool completed = false;
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(result => finished = result);
                GlobalContext.GetSignal<MatchCompletedSignal>().AddListener((result, r) => { completed = true; reward = r; });

                // The user plays chains too: an idle user's match waited on the bot's attacks alone. Both
                // players may fall on one tick, a draw by the match's rules: another match is played then.
                for (int match = 0; match < 3 && (finished == null || finished.IsDraw); match++)
                {
                    if (finished != null)
                    {
                        Frames.RunUntil(() => completed, "No reward answer.");
                        BackToTheMenu(finished);
                        // The menu's scene load ends behind its curtain: until then a scene load is refused.
                        Frames.RunUntil(() => !GlobalContext.GetModel<Assets._SuperSpellSaga.Scripts.Features.SceneManagement.ISceneModel>().IsLoadingScene, "The menu's scene load did not end.");
                        finished = null;
                        completed = false;
                    }
                    // The menu's bot match: the bot game mode, the local player and a bot picked for
                    // them, loaded as the menu loads a match.
                    User user = GlobalContext.GetModel<IGameState>().User;
                    GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;
                    BotGameModeDefinition botMode = GameData.Asset<BotGameModeDefinition>("GameMode_Bot");
                    botMode.MatchParticipantCreator.SetMatchBotConfig(GlobalContext.GetService<BotDefintionService>().CreateBotConfig(new UserProfile(user)));
                    List<IMatchParticipant> participants = botMode.MatchParticipantCreator.CreateMatchParticipants(
                        new Dictionary<int, MatchPlayerData> { { 1, NetworkParser.PlayerProfileToMatchPlayerProfile(user, database) } }, EMatchTypes.BotMatch);
                    GlobalContext.GetSignal<LoadMatchSignal>().Dispatch(new MatchLoadParameters(botMode, participants));
                    RunFrames(() => { if (GlobalContext.IsContextInstalled("MatchContext") && !Taps.MoveFinger()) CastChain(); return finished != null; }, 20000, "The match did not finish.");
                }
                // A winner by the match's rules: both players' health as the match holds it.
                Assert.False(finished.IsDraw);
                Assert.True((int)finished.Winner.Hitpoints > 0);
                Assert.True((int)finished.Loser.Hitpoints <= 0);

                Frames.RunUntil(() => completed, "No reward answer.");
                Assert.Equal((bool)finished.Winner.IsLocalPlayer, reward != null);
                BackToTheMenu(finished);
            }
        }

        [Fact]
        public void AWaveAtTheSecondLevelBringsASpellOfEachLevelsCategory()
        {
            using (PlayerRun run = PlayerRun.Returning("wave-player"))
            {
                run.ToTheMenu();
                MainDialogInFront();
                User user = GlobalContext.GetModel<IGameState>().User;
                GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;
                BotGameModeDefinition botMode = GameData.Asset<BotGameModeDefinition>("GameMode_Bot");
                botMode.MatchParticipantCreator.SetMatchBotConfig(GlobalContext.GetService<BotDefintionService>().CreateBotConfig(new UserProfile(user)));
                List<IMatchParticipant> participants = botMode.MatchParticipantCreator.CreateMatchParticipants(
                    new Dictionary<int, MatchPlayerData> { { 1, NetworkParser.PlayerProfileToMatchPlayerProfile(user, database) } }, EMatchTypes.BotMatch);
                bool started = false;
                GlobalContext.GetSignal<MatchStartedSignal>().AddListener(() => started = true);
                GlobalContext.GetSignal<LoadMatchSignal>().Dispatch(new MatchLoadParameters(botMode, participants));
                RunFrames(() => started, 2000, "No bot match.");

                // The user at the second level, the game mode's waves from their start: of a wave's
                // two spells the second level's category takes one (its size 1), the first level's
                // the other, by its next wave size that fits (1, past its first, 2).
                SuperSpellPlayer player = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
                player.SetLevel(2);
                List<int> levels = botMode.CreateWaveProvider(player).GetWaveCards(GridWaveVO.Create(player, 0, botMode.GridConfiguration.WaveCardCount))
                    .Select(spawn => spawn.Attachment as SpellEntryAttachment).Where(spell => spell != null)
                    .Select(spell => (int)spell.Spell.SpellDefinition.Category.Level).OrderBy(level => level).ToList();
                Assert.Equal(new List<int> { 1, 2 }, levels);
            }
        }

        [Fact]
        public void ANewAccountPlaysTheTutorialMatchAndReachesTheMenuWithItsProgressSent()
        {
            using (PlayerRun run = PlayerRun.Start())
            {
                MatchResultVO finished = null;
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(result => finished = result);
                run.AcceptAgreement();

                // The new account starts in the tutorial match; the user taps its dialogues on and
                // plays it on their grid, level after level: each result's tap starts the next.
                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MatchContext"), "No tutorial match.");
                TutorialGameModeDefinition tutorial = Assert.IsType<TutorialGameModeDefinition>(GlobalContext.GetModel<IMatchConfigurationModel>().GameMode);
                int frame = 0;
                while (true)
                {
                    RunFrames(() => { if (!Taps.MoveFinger()) { TapTutorialPanel(++frame); CastChain(); } return finished != null; }, 20000, "The tutorial match did not finish.");
                    Assert.True(finished.Winner.IsLocalPlayer);
                    if (tutorial.HasFinishedTutorial)
                    {
                        break;
                    }
                    MatchResultDialog result = UnityEngine.Object.FindObjectOfType<MatchResultDialog>();
                    // Its tap once it asks for one: its click area takes taps, its continue overlay shows.
                    RunFrames(() => result.GetComponentsInChildren<ClickablePanel>().Any(panel => panel.isActiveAndEnabled)
                        && result.GetComponentInChildren<ContinueOverlay>() != null, 600, "The result was not shown.");
                    Taps.Tap(result.GetComponentsInChildren<ClickablePanel>().First(panel => panel.isActiveAndEnabled).gameObject);
                    finished = null;
                    RunFrames(() => UnityEngine.Object.FindObjectOfType<MatchResultDialog>() == null && GlobalContext.IsContextInstalled("MatchContext"), 2000, "No next tutorial level.");
                }

                // The result, a tap, the tutorial's progress to the backend, the menu.
                BackToTheMenu();
                string playerId = GlobalContext.GetModel<IGameState>().User.PlayerId;
                Frames.RunUntil(() => (int)run.Backend.Accounts.Find(playerId)["tutorialProgress"] == 0, "No tutorial progress.");
            }
        }

        [Fact]
        public void TheAreaBossMatchFromTheMapRunsToItsResultSendsTheBossDamageAndReturnsToTheMenu()
        {
            using (PlayerRun run = PlayerRun.Returning("area-boss-player"))
            {
                MatchResultVO finished = null;
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(result => finished = result);
                run.ToTheMenu();

                // The map's fight button offers the area boss; the boss fight goes through the
                // matchmaking dialog to the match.
                Frames.Tap(MapTab + "fightButtonAudioComponent");
                Frames.Tap(MapTab + "areaBossWidget/bossFightButton");
                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed, "No area boss match.");
                Assert.Same(GameData.Asset<AreaBossGameModeDefinition>("GameMode_AreaBoss"), GlobalContext.GetModel<IMatchConfigurationModel>().GameMode);

                // The user casts chains until the boss is hit (a heal of the deck's hits nobody); the
                // boss fights on and wins.
                RunFrames(() => { if (!Taps.MoveFinger() && !BossHit()) CastChain(); return finished != null; }, 20000, "The area boss match did not finish.");
                Assert.False(finished.Winner.IsLocalPlayer);
                float damage = 1f - (float)finished.Winner.Hitpoints / (float)finished.Winner.MaxHitpoints;
                Assert.True(damage > 0f);

                // The damage the boss took is the user's best: sent to the backend and held.
                string playerId = GlobalContext.GetModel<IGameState>().User.PlayerId;
                Frames.RunUntil(() => run.Backend.Accounts.Find(playerId)["areaBossDamage"] != null && Math.Abs((float)run.Backend.Accounts.Find(playerId)["areaBossDamage"] - damage) < 1e-4f, "No boss damage sent.");
                BackToTheMenu(finished);
                Assert.Equal(damage, (float)GlobalContext.GetModel<IGameState>().User.AreaBossDamage.Value, 4);
            }
        }

        /// <summary>
        /// The result dialog is shown; a tap on it goes back to the menu, which shows its main
        /// dialog again (the dialogs it recovers start no match).
        /// </summary>
        private static void BackToTheMenu(MatchResultVO finished = null)
        {
            MatchResultDialog dialog = UnityEngine.Object.FindObjectOfType<MatchResultDialog>();
            Assert.True(dialog != null && dialog.IsOpen);
            // The simple widget's click area, or a rewarded match's result's own taps.
            ClickablePanel clickArea = dialog.GetComponentsInChildren<ClickablePanel>().FirstOrDefault(panel => panel.gameObject.activeInHierarchy);
            if (clickArea == null)
            {
                Results.ResultTaps.End(finished);
            }
            else
            {
                RunFrames(() => clickArea.isActiveAndEnabled, 600, "The result was not shown.");
                Taps.Tap(clickArea.gameObject);
            }
            Frames.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Menu.SceneName && GlobalContext.IsContextInstalled("MainMenuContext"), "No menu after the match.");
            Assert.False(GlobalContext.IsContextInstalled("MatchContext"));
            MainDialogInFront();
            for (int i = 0; i < 60; i++)
            {
                Engine.Frame();
            }
            MainDialogInFront();
        }

        private static void MainDialogInFront()
        {
            DialogController menuDialogs = Taps.Find("DialogController").GetComponent<DialogController>();
            RunFrames(() => menuDialogs.IsForegroundDialog(typeof(MainDialog)), 60, "The main dialog was not in front.");
        }

        /// <summary>
        /// The user's turn on their grid, when no chain of theirs is building, queued or
        /// casting: a touch from a spell card that swipes over the cells that join it.
        /// </summary>
        internal static void CastChain()
        {
            SuperSpellPlayer user = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            IMatchPlayerInputModel inputModel = GlobalContext.GetModel<IMatchPlayerInputModel>();
            if (!inputModel.InputAllowed || inputModel.IsInputRunning || GlobalContext.GetModel<IMatchCastModel>().IsCastingSpell(user)
                || GlobalContext.GetModel<IMatchCastModel>().GetQueuedSpellCount(user) > 0 || GlobalContext.GetModel<IMatchActionModel>().HasScheduledActions(user) || GlobalContext.GetModel<IMatchActionModel>().PendingActions.Any(action => action.Owner == user))
            {
                return;
            }
            IGameGrid grid = GlobalContext.GetModel<IGridModel>().GetGrid(user);
            MatchInputService input = GlobalContext.GetService<MatchInputService>();
            foreach (IGridEntry card in grid.GetEntries().Where(entry => entry.Attachment is SpellEntryAttachment).ToList())
            {
                SpellChain chain = new SpellChain(user);
                for (IGridEntry next = card; next != null && input.CanEntryBeAddedToSpellChain(chain, next); )
                {
                    chain.Entries.Add(next);
                    next = grid.GetEntries().FirstOrDefault(entry => !chain.ContainsEntry(entry) && input.CanEntryBeAddedToSpellChain(chain, entry));
                }
                if (chain.ChainLength >= 2)
                {
                    GridVisualizer visuals = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(user);
                    Taps.Touch(chain.Entries.Select(entry => visuals.GetEntryVisualizer(entry).gameObject).ToList());
                    return;
                }
            }
        }

        /// <summary>The user's opponent has lost hit points.</summary>
        private static bool BossHit()
        {
            return GlobalContext.GetModel<IPlayerModel>().GetPlayers().Any(player => !player.IsLocalPlayer && player.Hitpoints < player.MaxHitpoints);
        }

        /// <summary>A tutorial dialogue's or hint's click area, tapped every half second while it shows.</summary>
        private static void TapTutorialPanel(int frame)
        {
            Component panel = (Component)UnityEngine.Object.FindObjectOfType<DialogueTutorialPanelScript>() ?? UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>();
            if (panel != null && frame % 30 == 0)
            {
                Taps.Tap(panel.transform.Find("clickArea").gameObject);
            }
        }

        /// <summary>Frames as fast as they run (the match's own time), a short pause now and then for the servers.</summary>
        private static void RunFrames(Func<bool> done, int maxFrames, string failure)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Engine.Frame();
                if (i % 20 == 19)
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
            Assert.True(done(), failure + " (scene " + SceneManager.GetActiveScene().name + "; contexts " + string.Join(", ", GlobalContext.InstalledContexts) + ")");
        }

        private void OnLog(string message, string stack, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                output.WriteLine(type + ": " + message + "\n" + stack);
            }
        }
    }
}
