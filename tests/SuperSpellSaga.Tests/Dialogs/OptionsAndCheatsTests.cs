/*
 * Drives the options dialog and the cheats from a developer account at the menu. Developer starts
 * a returning player at DEVELOPER level, accepts the agreement and waits until the main dialog is
 * in the foreground. OpenCheat taps the settings button, the cheat button and the warning's OK,
 * then the category buttons and finally the cheat itself. Each test taps with Frames.Tap and
 * checks the result through services, dialogs or scene objects.
 */
using System;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Cheats;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Options;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Xunit;

namespace SuperSpellSaga.Tests.Dialogs
{
    /// <summary>
    /// The options dialog's sound toggle and the cheats' warning, push-notification test dialog,
    /// UI toggler and endgame, from a developer's start.
    /// </summary>
    [Collection("GlobalContext")]
    public class OptionsAndCheatsTests
    {
        private const string Main = "DialogController/MainDialog(Clone)/";
        private const string Options = "DialogController/GameOptionsDialog(Clone)/";
        private const string Cheats = "DialogController/CheatDialog(Clone)/";
        private const string WarningOk = "DialogController/PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button";

        [Fact]
        public void TheSoundButtonMutesAndUnmutes()
        {
            using (PlayerRun run = Developer())
            {
                AudioPlayerService audio = GlobalContext.GetService<AudioPlayerService>();
                Frames.Tap(Main + "tabView/content/MapTab(Clone)/settingsButton");

                // The first tap mutes: the All volume drops to 0 and the audioOff child becomes
                // active. The second tap restores the volume to 1 and shows audioOn.
                Frames.Tap(Options + "audioToggleButton");
                Assert.Equal(0f, audio.AudioPlayerOptions.GetVolume(EAudioCategory.All));
                Assert.True(Taps.Find(Options + "audioToggleButton/audioOff").activeSelf);
                Frames.Tap(Options + "audioToggleButton");
                Assert.Equal(1f, audio.AudioPlayerOptions.GetVolume(EAudioCategory.All));
                Assert.True(Taps.Find(Options + "audioToggleButton/audioOn").activeSelf);
            }
        }

        [Fact]
        public void TheLiveEnvironmentWarningSwitchedOffIsNotShownAgain()
        {
            using (PlayerRun run = Developer())
            {
                Frames.Tap(Main + "tabView/content/MapTab(Clone)/settingsButton");
                Frames.Tap(Options + "cheatButton");
                // The show-once toggle is switched before OK is tapped, so the warning's option is
                // stored as false.
                Frames.Tap("DialogController/PopupDialog(Clone)/showOnceToggle/ToggleButton");
                Frames.Tap(WarningOk);
                Frames.RunUntil(() => Open<CheatDialog>() != null, "The cheats did not open.");
                // GetOption is given true as its default, so this assertion fails if the option
                // was never written.
                Assert.False(GlobalContext.GetService<GameOptionsService>().GetOption("showCheatWarning", true));

                Frames.Tap(Cheats + "closeButton");
                Frames.RunUntil(() => Open<CheatDialog>() == null, "The cheats did not close.");
                // After the cheats have been closed and opened again, no popup dialog is open,
                // meaning the warning was skipped.
                Frames.Tap(Options + "cheatButton");
                Frames.RunUntil(() => Open<CheatDialog>() != null, "The cheats did not open.");
                Assert.Null(Open<PopupDialog>());
            }
        }

        [Fact]
        public void ThePushNotificationTestButtonsPostTheirNotifications()
        {
            using (PlayerRun run = Developer())
            {
                int posted = 0;
                // Only toasts whose localized message is "Posted Notification" raise the count;
                // every other toast adds 0.
                Action<ToastVO> onToast = toast => posted += toast.Message.Localize() == "Posted Notification" ? 1 : 0;
                GlobalContext.GetSignal<ShowToastSignal>().AddListener(onToast);
                OpenCheat("Misc", "Show Push Notifications");

                foreach (string button in new[] { "QuestNotStartedButton", "QuestStartedButton", "DWCReadyButton", "SpellRequestButton" })
                {
                    Frames.Tap("DialogController/PushNotificationTestDialog(Clone)/" + button);
                }

                // Each of the four buttons must post exactly one such toast, and RunUntil allows
                // them several frames to do so.
                Frames.RunUntil(() => posted == 4, "Not every button posted its notification.");
                // The listener is removed, so it does not keep counting toasts in later tests.
                GlobalContext.GetSignal<ShowToastSignal>().RemoveListener(onToast);
            }
        }

        [Fact]
        public void TheUITogglerHidesAndShowsTheMainDialog()
        {
            using (PlayerRun run = Developer())
            {
                // The main dialog is captured before the toggler opens, so its gameObject can
                // still be checked after it has been hidden.
                MainDialog main = Open<MainDialog>();
                OpenCheat("Misc", "Show UI Toggler");

                Frames.Tap("DialogController/UIToggleDialog(Clone)/hideButton");
                Assert.False(main.gameObject.activeSelf);
                Frames.Tap("DialogController/UIToggleDialog(Clone)/showButton");
                Assert.True(main.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheEndgameMenuGetsItsHeroBackgroundAndButtonDecoration()
        {
            using (PlayerRun run = Developer())
            {
                OpenCheat("Progression", "Unlock Endgame");

                // Shown looks only at active Image objects (FindObjectsOfType without true skips
                // inactive ones), so both decorations must be active in the scene.
                Frames.RunUntil(() => Shown("EndgameHeroBackground(Clone)") && Shown("EndgameButtonDeco(Clone)"), "The endgame HUD is not set up.");
            }
        }

        private static bool Shown(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Image>().Any(image => image.name == name);
        }

        /// <summary>A cheat by its categories, past the live environment warning.</summary>
        private static void OpenCheat(params string[] path)
        {
            Frames.Tap(Main + "tabView/content/MapTab(Clone)/settingsButton");
            Frames.Tap(Options + "cheatButton");
            Frames.Tap(WarningOk);
            // Every entry but the last is a category button; the last entry names the cheat to
            // tap.
            for (int i = 0; i < path.Length - 1; i++)
            {
                Frames.Tap(Cheats + "container/Btn_Cat_" + path[i]);
            }
            Frames.Tap(Cheats + "container/Btn_Cheat_" + path[path.Length - 1]);
        }

        /// <summary>A returning developer past the tutorial, at the menu.</summary>
        private static PlayerRun Developer()
        {
            // The account's level is set to DEVELOPER before the start. The run then goes through
            // the agreement and waits for the main dialog in the foreground rather than calling
            // ToTheMenu.
            PlayerRun run = PlayerRun.Returning("developer", account => account["accountLevel"] = "DEVELOPER");
            run.AcceptAgreement();
            Frames.RunUntil(() => Open<MainDialog>() != null && Open<MainDialog>().IsForeground, "The main dialog did not open.");
            return run;
        }

        private static T Open<T>() where T : ADialog
        {
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }
    }
}
