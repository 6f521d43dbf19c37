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
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement;
using _SuperSpellSaga.Scripts.Game.UI;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Registries.impl;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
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
    public class MatchFlowTests
    {
        private readonly ITestOutputHelper output;

        public MatchFlowTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        [Fact]
        public void ABotMatchFromTheMenuRunsToAWinnerAndReturnsToTheMenu()
        {
            // An account past the tutorial (the game marks it so on the device).
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("tutorial_level_index", int.MaxValue);
            using (Session session = Session.Start(output))
            {
                Frames.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Menu.SceneName, "No menu.");

                MatchResultVO finished = null;
                MatchReward reward = null;
                bool completed = false;
                Action<MatchResultVO> onFinished = result => finished = result;
                Action<MatchResultVO, MatchReward> onCompleted = (result, r) => { completed = true; reward = r; };
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(onFinished);
                GlobalContext.GetSignal<MatchCompletedSignal>().AddListener(onCompleted);

                // The menu's bot match: the bot game mode, the local player and a bot picked for
                // them, loaded as the menu loads a match.
                User user = GlobalContext.GetModel<IGameState>().User;
                GameDatabase database = GlobalContext.GetModel<GameDatabaseModel>().Database;
                BotGameModeDefinition botMode = GameData.Asset<BotGameModeDefinition>("GameMode_Bot");
                botMode.MatchParticipantCreator.SetMatchBotConfig(GlobalContext.GetService<BotDefintionService>().CreateBotConfig(new UserProfile(user)));
                List<IMatchParticipant> participants = botMode.MatchParticipantCreator.CreateMatchParticipants(
                    new Dictionary<int, MatchPlayerData> { { 1, NetworkParser.PlayerProfileToMatchPlayerProfile(user, database) } }, EMatchTypes.BotMatch);
                GlobalContext.GetSignal<LoadMatchSignal>().Dispatch(new MatchLoadParameters(botMode, participants));

                session.RunUntil(() => finished != null, 20000, "match finished");
                // A winner by the match's rules: both players' health as the match holds it.
                Assert.False(finished.IsDraw);
                Assert.True((int)finished.Winner.Hitpoints > 0);
                Assert.True((int)finished.Loser.Hitpoints <= 0);

                Frames.RunUntil(() => completed, "No reward answer.");
                Assert.Equal((bool)finished.Winner.IsLocalPlayer, reward != null);

                // The result dialog shows the result; a tap on it goes back to the menu.
                MatchResultDialog dialog = UnityEngine.Object.FindObjectOfType<MatchResultDialog>();
                Assert.True(dialog != null && dialog.IsOpen);
                ClickablePanel clickArea = dialog.GetComponentsInChildren<ClickablePanel>().First(panel => panel.gameObject.activeInHierarchy);
                session.RunUntil(() => clickArea.isActiveAndEnabled, 600, "result shown");
                Taps.Tap(clickArea.gameObject);
                Frames.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Menu.SceneName && GlobalContext.IsContextInstalled("MainMenuContext"), "No menu after the match.");
                Assert.False(GlobalContext.IsContextInstalled("MatchContext"));
                GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(onFinished);
                GlobalContext.GetSignal<MatchCompletedSignal>().RemoveListener(onCompleted);
            }
        }

        [Fact]
        public void ANewAccountPlaysTheTutorialMatchAndReachesTheMenuWithItsProgressSent()
        {
            using (Session session = Session.Start(output))
            {
                MatchResultVO finished = null;
                Action<MatchResultVO> onFinished = result => finished = result;
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(onFinished);

                // The new account starts in the tutorial match; the user plays it on their grid.
                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed, "No tutorial match.");
                Assert.IsType<TutorialGameModeDefinition>(GlobalContext.GetModel<IMatchConfigurationModel>().GameMode);
                session.RunUntil(() => { if (!Taps.MoveFinger()) session.CastChain(); return finished != null; }, 20000, "tutorial match finished");
                GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(onFinished);
                Assert.True(finished.Winner.IsLocalPlayer);

                // The result, a tap, the tutorial's progress to the backend, the menu.
                MatchResultDialog dialog = UnityEngine.Object.FindObjectOfType<MatchResultDialog>();
                ClickablePanel clickArea = dialog.GetComponentsInChildren<ClickablePanel>().First(panel => panel.gameObject.activeInHierarchy);
                session.RunUntil(() => clickArea.isActiveAndEnabled, 600, "result shown");
                Taps.Tap(clickArea.gameObject);
                Frames.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Menu.SceneName && GlobalContext.IsContextInstalled("MainMenuContext"), "No menu after the tutorial.");
                string playerId = GlobalContext.GetModel<IGameState>().User.PlayerId;
                Frames.RunUntil(() => (int)session.Backend.Accounts.Find(playerId)["tutorialProgress"] == 0, "No tutorial progress.");
            }
        }

        /// <summary>The start against the backend stand-in, with the player's scenes.</summary>
        private sealed class Session : IDisposable
        {
            private readonly BackendServer backend;
            private readonly ITestOutputHelper output;
            public int Frames;

            private Session(BackendServer backend, ITestOutputHelper output)
            {
                this.backend = backend;
                this.output = output;
            }

            public BackendServer Backend => backend;

            public static Session Start(ITestOutputHelper output)
            {
                string apiKey = Guid.NewGuid().ToString("N");
                string aesKey = Guid.NewGuid().ToString("N").Substring(0, 16);
                NewPlayerSetup setup = GameData.NewPlayerSetup();
                // A menu an earlier test left behind may still listen for user updates.
                GlobalContext.GetSignal<Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals.UserUpdatedSignal>().ClearListeners();
                BackendServer backend = new BackendServer(aesKey, apiKey, setup);
                backend.Start();
                Session session = new Session(backend, output);
                Application.logMessageReceived += session.OnLog;
                SceneManager.SceneBuilder = Program.BuildSceneRoots;
                GameObject root = Program.BuildScene(backend.Endpoint, apiKey, aesKey);
                root.SetActive(true);
                UserAgreementDialog agreement = root.GetComponentInChildren<UserAgreementDialog>(true);
                session.RunUntil(() => agreement.IsOpen && agreement.IsForeground, 600, "agreement");
                agreement.transform.Find("ConfirmButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new PointerEventData(null));
                return session;
            }

            private void OnLog(string message, string stack, LogType type)
            {
                if (type == LogType.Exception || type == LogType.Error)
                {
                    output.WriteLine(type + ": " + message + "\n" + stack);
                }
            }

            /// <summary>
            /// The user's turn on their grid, when no chain of theirs is building, queued or
            /// casting: a touch from a spell card that swipes over the cells that join it.
            /// </summary>
            public void CastChain()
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
                    if (chain.ChainLength < 2)
                    {
                        continue;
                    }
                    GridVisualizer visuals = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(user);
                    Taps.Touch(chain.Entries.Select(entry => visuals.GetEntryVisualizer(entry).gameObject).ToList());
                    return;
                }
            }

            public void RunUntil(Func<bool> done, int maxFrames, string what)
            {
                for (int i = 0; i < maxFrames && !done(); i++)
                {
                    Engine.Frame();
                    Frames++;
                    if (i % 20 == 19)
                    {
                        System.Threading.Thread.Sleep(1);
                    }
                }
                Assert.True(done(), "No " + what + " after " + Frames + " frames (scene " + SceneManager.GetActiveScene().name + "; contexts " + string.Join(", ", GlobalContext.InstalledContexts) + ").");
            }

            public void Dispose()
            {
                Application.logMessageReceived -= OnLog;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("tutorial_level_index");
                Engine.Reset();
                SceneManager.SceneBuilder = null;
                foreach (string context in GlobalContext.InstalledContexts.Reverse().ToArray())
                {
                    for (int attempt = 0; attempt < 100; attempt++)
                    {
                        try
                        {
                            GlobalContext.UninstallContext(context);
                            break;
                        }
                        catch (NullReferenceException)
                        {
                        }
                    }
                }
                // The timer service stays on the update signal for the app's life.
                GlobalContext.GetSignal<Assets._SuperSpellSaga.Scripts.Features.Core.Signals.UnityUpdateSignal>().ClearListeners();
                backend.Dispose();
            }
        }
    }
}
