using System;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MainMenu;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace SuperSpellSaga.Tests.SceneRoots
{
    /// <summary>
    /// The start flow as the player runs it (its first scene, its scene builders, its taps) for a
    /// returning player whose tutorial is done, from the agreement to the menu scene.
    /// </summary>
    [Collection("GlobalContext")]
    public class MenuSceneTests
    {
        [Fact]
        public void TheAgreementLeadsToTheMenuWithTheMainDialogOpenAndTimersTicking()
        {
            Run(account => { }, dialogs =>
            {
                Frames.RunUntil(() => dialogs.IsForegroundDialog(typeof(MainDialog)), "The main dialog did not open.");

                Assert.True(GlobalContext.IsContextInstalled("MainMenuContext"));
                Frames.RunUntil(() => Taps.Find("SuperSpellSagaGameContext") == null, "The loading screen stayed.");
                Assert.Equal(Assets._SuperSpellSaga.Scripts.Constants.Scenes.Menu.SceneName, SceneManager.GetActiveScene().name);
                int ticks = 0;
                GlobalContext.GetService<TimerService>().AddTimer(() => ticks++, 0.01f, true);
                Engine.Frame(0.02f);
                Engine.Frame(0.02f);
                Assert.Equal(2, ticks);
            });
        }

        /// <summary>
        /// A player who left the last match is told so before anything else; the menu actions
        /// wait for the notice to close, and it shows only once.
        /// </summary>
        [Fact]
        public void ALeftMatchIsReportedOnceInFrontOfTheMainDialog()
        {
            Run(account => account["lastMatchState"] = LastMatchState.Left, dialogs =>
            {
                Frames.RunUntil(() => dialogs.IsForegroundDialog(typeof(PopupDialog)), "The left-match notice did not open.");

                Assert.True(dialogs.IsDialogOpen<MainDialog>());
                Assert.Equal(LastMatchState.Victory, GlobalContext.GetModel<IGameState>().User.LastMatchState);
                GameObject ok = dialogs.GetDialog<PopupDialog>().GetComponentsInChildren<UnityEngine.UI.Button>().First(button => button.gameObject.activeInHierarchy).gameObject;
                Taps.Tap(ok);
                Assert.True(dialogs.IsForegroundDialog(typeof(MainDialog)));
            });
        }

        /// <summary>
        /// A scene change behind the curtain (a match's return to the menu, a menu reload): the
        /// curtain covers the change, the menu comes back with its main dialog, the curtain goes.
        /// </summary>
        [Fact]
        public void TheCurtainCoversAReturnToTheMenu()
        {
            Run(account => { }, dialogs =>
            {
                Frames.RunUntil(() => dialogs.IsForegroundDialog(typeof(MainDialog)), "The main dialog did not open.");
                ISceneModel scenes = GlobalContext.GetModel<ISceneModel>();

                GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(new LoadSceneVO(Assets._SuperSpellSaga.Scripts.Constants.Scenes.Menu) { ShowCurtain = true });

                // The curtain's states last a second each: frames of a tenth of a second.
                RunTenthsUntil(() => Taps.Find("SceneLoadingCurtain") != null && dialogs == null, "The curtain did not take the menu away.");
                RunTenthsUntil(() => !scenes.IsLoadingScene, "The curtain did not finish.");
                Assert.Null(Taps.Find("SceneLoadingCurtain"));
                DialogController menuDialogs = Taps.Find("DialogController").GetComponent<DialogController>();
                Frames.RunUntil(() => menuDialogs.IsForegroundDialog(typeof(MainDialog)), "The main dialog did not open again.");
                Assert.Equal(Assets._SuperSpellSaga.Scripts.Constants.Scenes.Menu.SceneName, SceneManager.GetActiveScene().name);
            });
        }

        /// <summary>
        /// Runs the start for a returning player whose backend account the test prepares, taps the
        /// agreement and hands the menu's dialogs to the check.
        /// </summary>
        private static void Run(Action<JObject> prepareAccount, Action<DialogController> check)
        {
            using (PlayerRun run = PlayerRun.Returning("returning-player", prepareAccount))
            {
                run.ToTheMenu();
                check(Taps.Find("DialogController").GetComponent<DialogController>());
            }
        }

        private static void RunTenthsUntil(Func<bool> until, string failure)
        {
            for (int frame = 0; frame < 200 && !until(); frame++)
            {
                Engine.Frame(0.1f);
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(until(), failure);
        }
    }
}
