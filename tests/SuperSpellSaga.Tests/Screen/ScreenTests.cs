/*
 * Checks what single screens show and what touches on them do, by feeding the player scripted tap
 * paths and reading its output until an expected text appears. Each test uses a returning account
 * through PlayerRun and plays until a given text is printed. It then inspects the printed text,
 * the live scene objects or the account as the backend stores it. Play captures console output,
 * runs a frame and then hands on the next taps, all within a 30-second deadline.
 */
using System;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.UISystem.Toasts.Widgets;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Screen
{
    /// <summary>
    /// What the screen shows and what a touch on it does, through the player's own taps (lines of
    /// tap paths, handed on after each frame as Program.Main does) and what the player prints.
    /// </summary>
    [Collection("GlobalContext")]
    public class ScreenTests
    {
        private const string World = "[WorldContainer]/World(Clone)/";
        private const string Main = "DialogController/MainDialog(Clone)/";

        [Fact]
        public void ATapOnTheNextAreasBossShowsTheLockedToast()
        {
            using (PlayerRun.Returning("toast"))
            {
                // Any toast ends the run, and which toast it was is checked afterwards.
                string printed = Play("Toast: ", PlayerRun.Confirm, World + "maps1/Boss");

                Assert.Contains("Toast: label_areaBoss_locked", printed);
                // There must be exactly one toast widget in the scene, and its only text component
                // must show the key between bars.
                ToastWidget toast = Assert.Single(UnityEngine.Object.FindObjectsOfType<ToastWidget>());
                Assert.Equal("|label_areaBoss_locked|", toast.GetComponentsInChildren<TMP_Text>().Single().text);
            }
        }

        [Fact]
        public void AMapSlotTapOpensItsQuestWhoseTextsArePrintedAndTheQuestStartsThere()
        {
            using (PlayerRun run = PlayerRun.Returning("quest"))
            {
                const string Dialog = "DialogController/QuestDetailsDialog(Clone)/";
                // The run ends once the speed-up button's label is printed, after the hero in the
                // second list container is chosen and start is tapped.
                string printed = Play("button_speedUpQuest_questDetails", PlayerRun.Confirm, World + "maps0/MapSlot_1_1",
                    Dialog + "heroSelectionWidget/selectionListContainer[1]/heroListCellPrefab(Clone)/button", Dialog + "startButton");

                Assert.Contains("  text: questNameTxt: REWARD_CHEST", printed);
                // Logs in again to read the account as the backend now stores it. Single fails if
                // slot 101 appears anything other than once.
                JObject slot = run.Backend.Accounts.Login("quest")["mapSlotList"].Cast<JObject>().Single(s => (int)s["mapSlotDefinitionId"] == 101);
                // The hero in the main slot, the support slot left empty.
                Assert.Equal(new[] { 1, -1 }, slot["mapReward"]["assignedHeroes"].Select(id => (int)id));
            }
        }

        [Fact]
        public void TheFriendListOffersNoCellItHoldsNoFriendIn()
        {
            using (PlayerRun.Returning("friends"))
            {
                string printed = Play("Dialog shown: FriendsDialog", PlayerRun.Confirm, Main + "tabBar/TabButton(Clone)[3]", Main + "tabView/content/SocialTab(Clone)/friendsButton");

                // This cell is active in the scene but must not accept taps, and the printed
                // output must never mention it.
                GameObject emptyCell = Taps.Find("DialogController/FriendsDialog(Clone)/friendList/widget/layout[1]/cellFactory[1]/localPlayerCellPrefab(Clone)/profileButton");
                Assert.True(emptyCell.activeInHierarchy);
                Assert.False(Taps.TakesTaps(emptyCell));
                Assert.DoesNotContain("localPlayerCellPrefab", printed);
            }
        }

        [Fact]
        public void TheMatchmakingIntrosCancelButtonCancelsMatchmaking()
        {
            using (PlayerRun.Returning("cancel"))
            {
                // The intro's cancel button is the last tap, and the run ends when the matchmaking
                // dialog is printed as closed.
                string printed = Play("Dialog closed: DefaultMatchmakingDialog", PlayerRun.Confirm, Main + "tabView/content/MapTab(Clone)/fightButtonAudioComponent",
                    Main + "tabView/content/MapTab(Clone)/areaBossWidget/normalFightButton", "DialogController/DefaultMatchmakingDialog(Clone)/introController/DefaultMatchmakingIntro(Clone)/cancelButton");

                Assert.DoesNotContain("introController/defaultIntro", printed);
                // Frames run until the main dialog is in the foreground again, and at that point
                // no match context may be installed.
                Frames.RunUntil(() => UnityEngine.Object.FindObjectOfType<MainDialog>().IsForeground, "The main dialog did not come back.");
                Assert.False(GlobalContext.IsContextInstalled("MatchContext"));
            }
        }

        /// <summary>
        /// The player's taps from the lines, handed on after each frame, until the player has
        /// printed the text; what it printed.
        /// </summary>
        private static string Play(string until, params string[] lines)
        {
            StringWriter printed = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(printed);
            try
            {
                Taps taps = new Taps(new StringReader(string.Join("\n", lines)));
                DateTime deadline = DateTime.UtcNow.AddSeconds(30);
                // until must not be null, because string.Contains throws on null. It is checked
                // before each frame, so a text that is already printed ends the run without
                // running a frame.
                while (!printed.ToString().Contains(until))
                {
                    Assert.True(DateTime.UtcNow < deadline, until + " was not printed:\n" + printed);
                    Engine.Frame();
                    taps.Deliver();
                }
            }
            finally
            {
                // Restored even when the deadline assert throws, so later tests print to the real
                // console.
                Console.SetOut(console);
            }
            return printed.ToString();
        }
    }
}
