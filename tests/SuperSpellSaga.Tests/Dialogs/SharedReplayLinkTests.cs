using System;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Replays.View;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Dialogs
{
    /// <summary>
    /// A replay shared from the profile's replay list, opened by its link on a second account of the
    /// same backend (the device's next account, as the game switches one: the player id saved, the
    /// game reloaded); a friend match's link too.
    /// </summary>
    [Collection("GlobalContext")]
    public class SharedReplayLinkTests
    {
        private const string Main = "DialogController/MainDialog(Clone)/";
        private const string Result = "MatchUI/DialogController/MatchResultDialog(Clone)/widgetContainer/";

        [Fact]
        public void ASharedMatchsLinkLoadsItsReplayOnASecondAccountAndPlaysItToItsResult()
        {
            using (PlayerRun run = PlayerRun.Returning("sharing-player"))
            {
                run.Backend.Accounts.Login("watching-player")["tutorialProgress"] = int.MaxValue;
                run.ToTheMenu();

                // A random matchmaking match (the room server's bot) played to its end.
                MatchResultVO finished = null;
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(result => finished = result);
                Frames.Play(() => finished != null && Frames.Open<MatchResultDialog>() != null, 20000,
                    Main + "tabView/content/MapTab(Clone)/fightButtonAudioComponent", Main + "tabView/content/MapTab(Clone)/areaBossWidget/normalFightButton");
                int winner = finished.IsDraw ? -1 : finished.Winner.MatchPlayerId;
                int endTick = finished.ReplayData.Replay.MatchEndTick;
                MatchData played = finished.ReplayData;
                Results.ResultTaps.End(finished);
                Frames.Play(() => Frames.Open<MainDialog>() != null);

                // Its replay shared from the profile's replay list.
                string link = null;
                Application.LogCallback onLog = (message, stack, type) => link = message.StartsWith("[NativeShare]") ? message.Split('\n').Last() : link;
                Application.logMessageReceived += onLog;
                try
                {
                    Frames.Play(() => Cells<ReplayListCellRenderer>().Any(), Main + "tabView/content/MapTab(Clone)/achievementButton", "DialogController/PlayerProfileDialog(Clone)/tabBar/TabButton(Clone)[1]");
                    Frames.Play(() => link != null, Taps.PathOf(Cells<ReplayListCellRenderer>().Single().transform) + "/shareButton",
                        Taps.PathOf(Frames.Open<PlayerProfileDialog>().GetComponentsInChildren<ShareWidget>(true).Single().transform) + "/linkShareButton");
                }
                finally
                {
                    Application.logMessageReceived -= onLog;
                }
                Assert.Contains("action=share_replay", link);

                // A friend match's upload (match/friendReplay: the match whole, as the friend and clan
                // training modes send it), here of the same recorded match under an id of its own.
                MatchData friendMatch = new MatchData { Id = Guid.NewGuid().ToString(), Version = played.Version, MatchType = EMatchTypes.FriendMatch,
                    StartTimeUTC = played.StartTimeUTC, Players = played.Players, Replay = played.Replay };
                bool uploaded = false;
                AddFriendMatchReplayDataBackendRequest.SendRequest(friendMatch, false).Then(() => uploaded = true);
                Frames.Play(() => uploaded);

                // The second account, which neither played nor holds the match, opens the link: the
                // replay loads from the backend and plays the recorded match to its result.
                // (once the menu's scene transition has ended: a scene load is not taken during one)
                Frames.Play(() => UnityEngine.SceneManagement.SceneManager.sceneCount == 1);
                GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(new PlayerId("watching-player"));
                GlobalContext.GetSignal<ReloadGameSignal>().Dispatch();
                Frames.Play(() => Frames.Open<MainDialog>() != null && (string)GlobalContext.GetModel<IGameState>().User.PlayerId == "watching-player", 3000, PlayerRun.Confirm);
                Frames.Play(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchConfigurationModel>().GameMode is ReplayGameMode
                    && Taps.Find("ReplayUI(Clone)/ReplayConsole/quitButton") != null, "url " + link.Replace(played.Id, friendMatch.Id));
                Frames.Play(() => GlobalContext.IsContextInstalled("MainMenuContext") && Frames.Open<MainDialog>() != null, "ReplayUI(Clone)/ReplayConsole/quitButton");
                Frames.Play(() => UnityEngine.SceneManagement.SceneManager.sceneCount == 1);
                finished = null;
                Frames.Play(() => finished != null && Frames.Open<MatchResultDialog>() != null, 20000, "url " + link);
                Assert.IsType<ReplayGameMode>(GlobalContext.GetModel<IMatchConfigurationModel>().GameMode);
                Assert.Equal(endTick, (int)GlobalContext.GetModel<IMatchStateModel>().CurrentTick);
                Assert.Equal(winner, finished.IsDraw ? -1 : finished.Winner.MatchPlayerId);
                Frames.Play(() => Frames.Open<MainDialog>() != null && GlobalContext.IsContextInstalled("MainMenuContext"), ResultClickArea(finished));
            }
        }

        private static string ResultClickArea(MatchResultVO result)
        {
            return Result + (result.IsDraw ? "Draw" : result.Winner.IsLocalPlayer ? "Victory" : "Defeat") + "(Clone)/clickArea";
        }

        private static System.Collections.Generic.IEnumerable<T> Cells<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().Where(cell => cell.gameObject.activeInHierarchy);
        }
    }
}
