using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Photon;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Device
{
    /// <summary>
    /// The device's parts as the player's lines give them (typing, the back key, pause, links, the
    /// network), from the player's start through the game's own dialogs.
    /// </summary>
    [Collection("GlobalContext")]
    public class DeviceTests
    {
        private const string MapTab = "DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/";
        private const string PopupOk = "PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button";

        // The message keys of the popups that open, in order.
        private readonly List<string> popups = new List<string>();
        private Taps taps;

        [Fact]
        public void TheGameRefusesAnEmptyNameAndTakesANewOneForItsRenamingToken()
        {
            using (PlayerRun run = Menu("renaming-player"))
            {
                Play(() => popups.Count > 0, MapTab + "settingsButton", "DialogController/GameOptionsDialog(Clone)/setPlayerNameButton",
                    "type DialogController/SetPlayerNameDialog(Clone)/playerNameInput =", "DialogController/SetPlayerNameDialog(Clone)/ApplyButton");
                Assert.Equal("label_invalidPlayerName", popups.Single());

                string id = GlobalContext.GetModel<IGameState>().User.PlayerId;
                Play(() => (string)run.Backend.Accounts.Find(id)["scoreObject"]["name"] == "Merlin" && GlobalContext.GetModel<IGameState>().PlayerName == "Merlin",
                    "DialogController/" + PopupOk, "type DialogController/SetPlayerNameDialog(Clone)/playerNameInput = Merlin", "DialogController/SetPlayerNameDialog(Clone)/ApplyButton");

                // The rename took the account's one renaming token: the rename button now tells of none.
                Play(() => popups.Count > 1, "DialogController/GameOptionsDialog(Clone)/setPlayerNameButton");
                Assert.Equal("label_noRenamingToken_popUpMessage", popups.Last());
            }
        }

        [Fact]
        public void TheBackKeyClosesTheOptions()
        {
            using (Menu("options-player"))
            {
                Play(() => Open<GameOptionsDialog>() != null, MapTab + "settingsButton");
                Play(() => Open<GameOptionsDialog>() == null, "back");
            }
        }

        [Fact]
        public void TheBackKeyCancelsMatchmaking()
        {
            using (Menu("cancelling-player"))
            {
                Play(() => Open<DefaultMatchmakingDialog>() != null, MapTab + "fightButtonAudioComponent", MapTab + "areaBossWidget/normalFightButton");
                Play(() => Open<DefaultMatchmakingDialog>() == null, "back");
                // No match starts once matchmaking is cancelled.
                Run(() => GlobalContext.IsContextInstalled("MatchContext"), 1200);
                Assert.False(GlobalContext.IsContextInstalled("MatchContext"));
            }
        }

        [Fact]
        public void PauseAndResumeReachTheGamesBackgroundCommand()
        {
            using (Menu("pausing-player"))
            {
                // The application state is the one GameInBackgroundCommand keeps.
                IApplicationState state = GlobalContext.GetModel<IApplicationState>();
                Play(() => state.IsInBackground, "pause");
                Play(() => !state.IsInBackground, "resume");
            }
        }

        [Fact]
        public void ThePrintedInviteLinkOpensTheAppAtAddingThatFriend()
        {
            using (Menu("inviting-player"))
            {
                string shared = null;
                Application.LogCallback onLog = (message, stack, type) => shared = message.StartsWith("[NativeShare]") ? message.Split('\n').Last() : shared;
                Application.logMessageReceived += onLog;
                try
                {
                    Play(() => shared != null, "DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[3]", "DialogController/MainDialog(Clone)/tabView/content/SocialTab(Clone)/inviteFriendsButton");
                }
                finally
                {
                    Application.logMessageReceived -= onLog;
                }
                // The link is the player's own: the game reads its tag and refuses to add the player to themselves.
                Play(() => popups.Count > 0, "url " + shared);
                Assert.Equal("label_cantAddYourself_addFriend", popups.Single());
            }
        }

        [Fact]
        public void GoingOfflineInAMatchEndsInTheConnectionFailedPopupWhoseOkLeavesTheMatch()
        {
            using (Menu("offline-player"))
            {
                Play(() => GlobalContext.IsContextInstalled("PvPMatchContext") && PhotonNetwork.inRoom, MapTab + "fightButtonAudioComponent", MapTab + "areaBossWidget/normalFightButton");
                Play(() => popups.Count > 0, "offline");
                Assert.Equal("label_ex_no_matchserver_connection", popups.Single());
                // Back online, the popup's OK tells the backend the match was left (match/left), then the menu loads.
                Play(() => GlobalContext.IsContextInstalled("MainMenuContext"), "online", "MatchUI/DialogController/" + PopupOk);
            }
        }

        /// <summary>
        /// A receive failure after the local finish of a random match (the room server's bot), before the server's
        /// confirmation arrives, for a user with offline match tickets: the match is finished offline, once.
        /// </summary>
        [Fact]
        public void AReceiveFailureAfterTheLocalFinishFinishesTheMatchOfflineOnce()
        {
            using (Menu("receive-failing-player"))
            {
                Play(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed,
                    MapTab + "fightButtonAudioComponent", MapTab + "areaBossWidget/normalFightButton");
                GlobalContext.GetModel<IGameState>().User.OfflineMatchTickets = 3;
                bool finished = false;
                int completed = 0;
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(result => finished = true);
                GlobalContext.GetSignal<MatchCompletedSignal>().AddListener((result, reward) => completed++);

                SuperSpellPlayer opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
                opponent.SetHitpoints(0);
                GlobalContext.GetSignal<PlayerCheckKilledSignal>().Dispatch(opponent);
                Run(() => finished, 600);
                GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.OnConnectionFail(DisconnectCause.InternalReceiveException);
                Run(() => completed > 1, 600);

                Assert.Equal(1, completed);
            }
        }

        [Fact]
        public void TheBackKeyInAReplayReturnsToTheMenuOnce()
        {
            using (Menu("replay-leaving-player"))
            {
                // A random match (the room server's bot), won at once, then its replay from the profile.
                Play(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed,
                    MapTab + "fightButtonAudioComponent", MapTab + "areaBossWidget/normalFightButton");
                SuperSpellPlayer opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
                opponent.SetHitpoints(0);
                GlobalContext.GetSignal<PlayerCheckKilledSignal>().Dispatch(opponent);
                // (once the menu's scene transition has ended: a scene load is not taken during one)
                Results.ResultTaps.EndVictory();
                Play(() => Open<MainDialog>() != null && UnityEngine.SceneManagement.SceneManager.sceneCount == 1);
                Play(() => GlobalContext.IsContextInstalled("MatchContext") && Taps.Find("ReplayUI(Clone)/ReplayConsole/quitButton") != null,
                    MapTab + "achievementButton", "DialogController/PlayerProfileDialog(Clone)/tabBar/TabButton(Clone)[1]",
                    "DialogController/PlayerProfileDialog(Clone)/tabView/content/ReplaysTab(Clone)/replayList/layout[1]/ReplayCell(Clone)/showButton");

                int menuLoads = 0;
                GlobalContext.GetSignal<LoadSceneSignal>().AddListener(load => menuLoads += load.Scene == Scenes.Menu ? 1 : 0);
                Play(() => GlobalContext.IsContextInstalled("MainMenuContext") && Open<MainDialog>() != null, "back");
                Assert.Equal(1, menuLoads);
            }
        }

        /// <summary>A returning player's start to the menu, the popups' messages noted.</summary>
        private PlayerRun Menu(string playerId)
        {
            PlayerRun run = PlayerRun.Returning(playerId);
            run.ToTheMenu();
            // A text is its key between bars, as no text tables ship.
            GlobalContext.GetSignal<OpenDialogSignal>().AddListener(open =>
            {
                PopUpDialogContext popup = open.Context as PopUpDialogContext;
                if (popup != null)
                {
                    popups.Add(popup.MessageText.Localize().Trim('|'));
                }
            });
            return run;
        }

        /// <summary>The lines, as standard input gives them to the player, run until the condition holds.</summary>
        private void Play(Func<bool> until, params string[] lines)
        {
            taps = new Taps(new StringReader(string.Join("\n", lines)));
            Assert.True(Run(until, 3000), "Not reached by: " + string.Join(" | ", lines));
        }

        private bool Run(Func<bool> until, int maxFrames)
        {
            for (int frame = 0; frame < maxFrames && !until(); frame++)
            {
                Engine.Frame();
                taps.Deliver();
                // The backend stand-in answers on its own thread.
                System.Threading.Thread.Sleep(2);
            }
            return until();
        }

        private static ADialog Open<T>() where T : ADialog
        {
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }
    }
}
