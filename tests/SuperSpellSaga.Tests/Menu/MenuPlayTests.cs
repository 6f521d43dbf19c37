using System;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using GameUtilities.Communication.Registries.impl;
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
        private const string MapTab = "DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/";

        [Fact]
        public void ThePlayButtonLeadsThroughMatchmakingToTheGameSceneWithTheMatchContext()
        {
            using (PlayerRun run = PlayerRun.Returning("returning-player"))
            {
                run.ToTheMenu();
                RunUntil(() => Taps.Find("DialogController").GetComponent<DialogController>().IsForegroundDialog(typeof(MainDialog)), "The main dialog did not open.");

                // The returning player is ready for the area boss: Play offers the boss fight or a
                // normal match; the normal one is random matchmaking.
                TapWhenShown(MapTab + "fightButtonAudioComponent");
                TapWhenShown(MapTab + "areaBossWidget/normalFightButton");

                RunUntil(() => SceneManager.GetActiveScene().name == Scenes.Game.SceneName && GlobalContext.IsContextInstalled("MatchContext"), "The Game scene did not load with the match.");
                IMatchConfigurationModel match = GlobalContext.GetModel<IMatchConfigurationModel>();
                Assert.Same(GameData.Asset<ScriptableObject>("GameMode_PvP"), match.GameMode);
                Assert.Equal(2, match.MatchParticipants.Count);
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
    }
}
