/*
 * Starts the whole game against a local BackendServer and walks the main menu's tabs by tapping
 * scene paths as a user would, failing if Unity logs any exception on the way. The backend account
 * is edited before the game starts, so the player arrives past the tutorial in the third area,
 * where clans are open. The finally block undoes what the start set up: the log handler, the scene
 * builder, the engine, the installed contexts and the update listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace SuperSpellSaga.Tests.Menu
{
    /// <summary>
    /// The menu's tabs, run from the player's own scenes by the taps a user makes.
    /// </summary>
    [Collection("GlobalContext")]
    public class TabsTests
    {
        /// <summary>
        /// Scene paths of the main dialog and its tab contents, from which the tap targets are
        /// built.
        /// </summary>
        private const string Main = "DialogController/MainDialog(Clone)/";
        private const string Tabs = Main + "tabView/content/";

        [Fact]
        public void AReturningPlayerInTheThirdAreaWalksTheTabsWithNoException()
        {
            // Fresh keys are made for each run, and the backend and the game get the same API key
            // and the same 16-character AES key.
            string apiKey = Guid.NewGuid().ToString("N");
            string aesKey = Guid.NewGuid().ToString("N").Substring(0, 16);
            var exceptions = new List<string>();
            // Collects every logged exception together with its stack, so the final assertion
            // shows each one.
            Application.LogCallback onLog = (message, stack, type) =>
            {
                if (type == LogType.Exception)
                {
                    exceptions.Add(message + "\n" + stack);
                }
            };
            using (BackendServer backend = new BackendServer(aesKey, apiKey, GameData.NewPlayerSetup()))
            {
                backend.Start();
                // Past the tutorial, in the third area (clans unlock from the second: GetAreaIndex counts from 1), at its stage.
                JObject account = backend.Accounts.Login("returning");
                account["tutorialProgress"] = int.MaxValue;
                account["areaDefinitionId"] = 3;
                account["stageDefinitionId"] = 31;
                SceneManager.SceneBuilder = Program.BuildSceneRoots;
                Application.logMessageReceived += onLog;
                try
                {
                    GameObject root = Program.BuildScene(backend.Endpoint, apiKey, aesKey);
                    root.SetActive(true);
                    // Dispatched with the same id as the account logged in above.
                    GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(new PlayerId("returning"));
                    WaitOpen<Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement.UserAgreementDialog>();
                    Frames.Tap("SuperSpellSagaGameContext/LoadingScreen/DialogController/UserAgreementDialog/ConfirmButton");
                    Frames.RunUntil(() => Open<MainDialog>() != null && Open<MainDialog>().IsForeground, "The main dialog did not open.");

                    // Map (the start tab): the options.
                    Frames.Tap(Tabs + "MapTab(Clone)/settingsButton");
                    WaitOpen<GameOptionsDialog>();
                    Open<GameOptionsDialog>().RequestClose();

                    // Heroes: a hero's spell tree, a spell's details.
                    Frames.Tap(Main + "tabBar/TabButton(Clone)[1]");
                    Frames.Tap(Tabs + "HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)/spellTreeButton");
                    WaitOpen<SpellTreeDialog>();
                    Frames.Tap("DialogController/SpellTreeDialog(Clone)/collectionWidget/layouter/categoryWidgetPrefab(Clone)/entryPrefab(Clone)/button");
                    WaitOpen<SpellDetailsDialog>();
                    Open<SpellDetailsDialog>().RequestClose();
                    Open<SpellTreeDialog>().RequestClose();

                    // Shop: a package's details; buying it goes to the backend, which charges its price.
                    Frames.Tap(Main + "tabBar/TabButton(Clone)");
                    Frames.Tap(Tabs + "ShopTab(Clone)/categories0/availableUIPacks0/Button");
                    WaitOpen<ShopPackageDetailsDialog>();
                    // The hard currency before buying; the fact then waits until the account holds
                    // less.
                    int hardCurrency = (int)account["hardCurrency"];
                    Frames.Tap("DialogController/ShopPackageDetailsDialog(Clone)/buyButton");
                    Frames.RunUntil(() => (int)account["hardCurrency"] < hardCurrency, "The package was not bought.");

                    // Clans, unlocked in this area: the clan search.
                    Frames.Tap(Main + "tabBar/TabButton(Clone)[4]");
                    Frames.Tap(Tabs + "ClanTab(Clone)/clanSearchButton");
                    WaitOpen<ClanSearchDialog>();

                    Assert.Empty(exceptions);
                }
                finally
                {
                    Application.logMessageReceived -= onLog;
                    SceneManager.SceneBuilder = null;
                    Engine.Reset();
                    TearDown();
                    GlobalContext.GetSignal<UnityUpdateSignal>().ClearListeners();
                }
            }
        }

        private static T Open<T>() where T : ADialog
        {
            // Also searches inactive objects, and returns the first dialog that reports itself
            // open, or null.
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }

        private static void WaitOpen<T>() where T : ADialog
        {
            int frames = 0;
            // A user taps once the dialog has come in (its opening takes some frames).
            Frames.RunUntil(() => Open<T>() != null && ++frames > 30, typeof(T).Name + " did not open.");
        }

        /// <summary>The contexts the start installed go again (as PlayerRun's UninstallContexts does).</summary>
        private static void TearDown()
        {
            // Contexts are removed newest first, from a copy of the list because uninstalling
            // changes it. Each one is retried up to 100 times while it is still installed, and a
            // NullReferenceException counts as a failed attempt.
            foreach (string context in GlobalContext.InstalledContexts.Reverse().ToArray())
            {
                for (int attempt = 0; attempt < 100 && GlobalContext.IsContextInstalled(context); attempt++)
                {
                    try
                    {
                        GlobalContext.UninstallContext(context);
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
            }
        }
    }
}
