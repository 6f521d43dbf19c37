/*
 * Checks that a Facebook login on a device holding another account offers to restore the account
 * already tied to that Facebook id. A is linked through a backend request that carries a Facebook
 * id. The device then becomes B's: the backend account is edited, and SavePlayerIdSignal is
 * dispatched before the menu loads. The offer is declined once, which keeps B; it is then accepted
 * after a logout and a fresh login, and that ends in a restart popup.
 */
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.ProgressionSave;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Facebook.Unity;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SuperSpellSaga.Tests.TwoPlayers
{
    /// <summary>
    /// One person on two devices, one backend: A, whose part is the requests its game sent after its
    /// Facebook login, and the local player B, on the second device, who logs in with Facebook as
    /// the same person.
    /// </summary>
    [Collection("GlobalContext")]
    public class FacebookRestoreTests
    {
        /// <summary>
        /// Hierarchy path prefixes of the options dialog and the progression save dialog, with
        /// child names appended.
        /// </summary>
        private const string Options = "DialogController/GameOptionsDialog(Clone)/";
        private const string Restore = "DialogController/ProgressionSaveDialog(Clone)/";

        [Fact]
        public void BsFacebookLoginOffersAsAccountDecliningKeepsBAcceptingAsksForARestart()
        {
            using (PlayerRun run = PlayerRun.Returning("player-a"))
            {
                BackendClient a = new BackendClient(run.Backend.Endpoint, run.ApiKey, run.AesKey);
                // A's account is linked to DevicePerson.Id through the backend before B's game
                // starts.
                a.Send("social/updatefriend", "player-a", new JObject { ["facebookId"] = DevicePerson.Id });
                // This device is B's, whose account came after A's.
                run.Backend.Accounts.Login("player-b")["tutorialProgress"] = int.MaxValue;
                GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(new PlayerId("player-b"));
                run.ToTheMenu();
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/settingsButton");

                Frames.Tap(Options + "facebookLoginButton");
                Frames.RunUntil(() => Open<ProgressionSaveDialog>() != null, "A's account was not offered.");
                // The offer shows A's name as A's score object in the backend holds it.
                Assert.Equal((string)run.Backend.Accounts.Find("player-a")["scoreObject"]["name"], Frames.Shown(Restore + "playerNameTxt"));
                // While the offer is open, B's own account stores the Facebook user id of the
                // current login.
                Frames.RunUntil(() => (string)run.Backend.Accounts.Find("player-b")["friendObject"]["facebookId"] == AccessToken.CurrentAccessToken.UserId,
                    "B's account did not store its Facebook id.");
                Frames.Tap(Restore + "dismissBtn");
                Frames.RunUntil(() => Open<ProgressionSaveDialog>() == null, "The offer did not close.");
                // Declining keeps B as the player, and the options button now reads as logout.
                Assert.Equal("player-b", GlobalContext.GetModel<IGameState>().PlayerId.ToString());
                Assert.Equal("label_options_facebook_logout", Frames.Shown(Options + "facebookLoginButton/label"));

                // The first tap logs out and the second logs in again, which offers A's account
                // once more; recover then leads to the restart popup.
                Frames.Tap(Options + "facebookLoginButton");
                Frames.Tap(Options + "facebookLoginButton");
                Frames.Tap(Restore + "recoverBtn");
                Frames.RunUntil(() => Frames.Shown("DialogController/PopupDialog(Clone)/headerTxt") == "label_header_restore_restart", "No restart was asked for.");
            }
        }

        private static T Open<T>() where T : ADialog
        {
            // Searches inactive objects too and returns the first dialog of type T that is open,
            // or null.
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }
    }
}
