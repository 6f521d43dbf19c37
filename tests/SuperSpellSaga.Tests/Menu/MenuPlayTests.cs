using System;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using GameUtilities.Communication.Registries.impl;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace SuperSpellSaga.Tests.Menu
{
    /// <summary>
    /// The menu's play button as the player runs it: its scenes, its taps (the button's wiring from
    /// the data), the matchmaking dialog, the room server's bot and the Game scene.
    /// </summary>
    [Collection("GlobalContext")]
    public class MenuPlayTests
    {
        private const string Confirm = "SuperSpellSagaGameContext/LoadingScreen/DialogController/UserAgreementDialog/ConfirmButton";
        private const string MapTab = "DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/";

        [Fact]
        public void ThePlayButtonLeadsThroughMatchmakingToTheGameSceneWithTheMatchContext()
        {
            string apiKey = Guid.NewGuid().ToString("N");
            string aesKey = Guid.NewGuid().ToString("N").Substring(0, 16);
            GameData.Load();
            using (BackendServer backend = new BackendServer(aesKey, apiKey, GameData.NewPlayerSetup()))
            {
                backend.Start();
                backend.Accounts.Login("returning-player")["tutorialProgress"] = 0;
                Program.ConnectRoomServer();
                SceneManager.SceneBuilder = Program.BuildSceneRoots;
                try
                {
                    Program.BuildScene(backend.Endpoint, apiKey, aesKey).SetActive(true);
                    GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(new PlayerId("returning-player"));
                    TapWhenShown(Confirm);
                    RunUntil(() => Taps.Find("DialogController") != null && Taps.Find("DialogController").GetComponent<DialogController>().IsForegroundDialog(typeof(MainDialog)), "The main dialog did not open.");

                    // The returning player is ready for the area boss: Play offers the boss fight or a
                    // normal match; the normal one is random matchmaking.
                    TapWhenShown(MapTab + "fightButtonAudioComponent");
                    TapWhenShown(MapTab + "areaBossWidget/normalFightButton");

                    RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Game.SceneName && GlobalContext.IsContextInstalled("MatchContext"), "The Game scene did not load with the match.");
                    IMatchConfigurationModel match = GlobalContext.GetModel<IMatchConfigurationModel>();
                    Assert.Same(GameData.Asset<ScriptableObject>("GameMode_PvP"), match.GameMode);
                    Assert.Equal(2, match.MatchParticipants.Count);
                }
                finally
                {
                    PhotonNetwork.Disconnect();
                    SceneManager.SceneBuilder = null;
                    Engine.Reset();
                    foreach (string context in GlobalContext.InstalledContexts.Reverse().ToArray())
                    {
                        Uninstall(context);
                    }
                    GlobalContext.GetSignal<UnityUpdateSignal>().ClearListeners();
                }
            }
        }

        /// <summary>Taps the object once it has taken taps for half a second, as the player does.</summary>
        private static void TapWhenShown(string path)
        {
            int shown = 0;
            RunUntil(() => (shown = Taps.Find(path) != null && Taps.TakesTaps(Taps.Find(path)) ? shown + 1 : 0) >= 30, path + " was not there to tap.");
            Taps.Tap(Taps.Find(path));
        }

        /// <summary>Frames at the device's pace (the room server and the backend answer between them).</summary>
        private static void RunUntil(Func<bool> until, string failure)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(30);
            while (!until())
            {
                Assert.True(DateTime.UtcNow < deadline, failure);
                Engine.Frame();
                System.Threading.Thread.Sleep(2);
            }
        }

        /// <summary>Services that use an earlier-unbound service on dispose throw; uninstalling again goes on past them.</summary>
        private static void Uninstall(string context)
        {
            for (int attempt = 0; attempt < 100; attempt++)
            {
                try
                {
                    GlobalContext.UninstallContext(context);
                    return;
                }
                catch (NullReferenceException)
                {
                }
            }
        }
    }
}
