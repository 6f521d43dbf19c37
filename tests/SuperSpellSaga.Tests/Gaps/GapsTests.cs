using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Cheats;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using RSG;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace SuperSpellSaga.Tests.Gaps
{
    /// <summary>
    /// Parts on the jobs' paths, run in the player's own first scene against the stand-ins.
    /// </summary>
    [Collection("GlobalContext")]
    public class GapsTests
    {
        [Fact]
        public void APurchaseTheStoreRefusesEndsInTheFailureSignal()
        {
            RunInPlayerScene((backend, root) =>
            {
                LogIn(root);
                var failures = new List<Product>();
                Action<Exception, IAPData, Product, IIAPPackage> onFailed = (ex, data, product, package) => failures.Add(product);
                GlobalContext.GetSignal<IAPFailedSignal>().AddListener(onFailed);
                try
                {
                    // The shop config lists the data's packs with the store once the user is loaded.
                    IShopService shop = GlobalContext.GetService<IShopService>();
                    Frames.RunUntil(() => shop.IsInitialized, "The store did not list the packs.");
                    string productId = shop.AvailablePackages[0].ProductId;

                    shop.PurchaseProduct(productId);
                    Frames.RunUntil(() => failures.Count > 0);

                    Assert.Equal(productId, Assert.Single(failures).definition.id);
                }
                finally
                {
                    GlobalContext.GetSignal<IAPFailedSignal>().RemoveListener(onFailed);
                }
            });
        }

        [Fact]
        public void TheResetAgreementCheatMakesTheNextStartAskAgain()
        {
            RunInPlayerScene((backend, root) =>
            {
                UserAgreementDialog agreement = WaitForAgreement(root);
                agreement.transform.Find("ConfirmButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new PointerEventData(null));
                Assert.False(agreement.IsOpen);

                var cheats = new List<ICheat>();
                new GameCheater(EAccountLevels.DEVELOPER).FindCheats("Reset user agreement", cheats);
                Assert.Single(cheats).Execute();

                // The next start: the scene is built again while the stored settings stay.
                TearDown(root);
                GameObject next = Program.BuildScene(backend.Endpoint, backend.ApiKey, backend.AesKey);
                next.SetActive(true);
                Assert.True(WaitForAgreement(next).IsOpen);
            });
        }

        [Fact]
        public void ASecondSpellPointRequestWhileOneIsInFlightIsRefused()
        {
            RunInPlayerScene((backend, root) =>
            {
                User user = LogIn(root);
                // The player in a clan, as a profile with a clan loads it.
                user.Clan = new Clan();
                user.Clan.Update(new BackendClan
                {
                    tag = "CLAN1",
                    icon = new BackendClanIcon(),
                    memberList = new List<BackendClanMember> { new BackendClanMember { tag = user.PlayerTag, scoreObject = new BackendPlayerScore { tag = user.PlayerTag, seasonResults = new List<BackendSeasonResult>() } } }
                });
                var sharingService = GlobalContext.GetService<SpellSharingService>();
                SpellVO spell = user.HeroStorage.ActiveHero.SpellTree.SpellList.First(s => sharingService.GetSharingState(s) == ESpellSharingRequestState.CanBeRequested);

                IPromise first = sharingService.RequestSpellPoints(spell, false);
                Exception refused = null;
                sharingService.RequestSpellPoints(spell, false).Catch(ex => refused = ex);

                Assert.Equal(PromiseState.Pending, ((Promise)first).CurState);
                Assert.Equal("Already starting a request!", refused?.Message);
            });
        }

        [Fact]
        public void ADeveloperGoesFromTheOptionsCheatButtonToTheCheatsAndRunsALocalAndABackendCheat()
        {
            using (Backend backend = new Backend())
            {
                // A returning developer past the tutorial: the device holds the account's id.
                JObject account = backend.Server.Accounts.Login("developer");
                account["tutorialProgress"] = 0;
                account["accountLevel"] = "DEVELOPER";
                SceneManager.SceneBuilder = Program.BuildSceneRoots;
                GameObject root = Program.BuildScene(backend.Endpoint, backend.ApiKey, backend.AesKey);
                root.SetActive(true);
                var toasts = new List<string>();
                Action<ToastVO> onToast = toast => toasts.Add(toast.Message.Localize());
                GlobalContext.GetSignal<ShowToastSignal>().AddListener(onToast);
                try
                {
                    GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(new PlayerId("developer"));
                    WaitForAgreement(root).transform.Find("ConfirmButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new PointerEventData(null));
                    MainDialog main = null;
                    Frames.RunUntil(() => (main = UnityEngine.Object.FindObjectOfType<MainDialog>()) != null && main.IsForeground, "The main dialog did not open.");

                    // What the menu's options button does.
                    main.UserActionOpenOptions();
                    Tap(Open<GameOptionsDialog>, "cheatButton");
                    // The live-environment warning first; its OK opens the cheats.
                    Tap(Open<PopupDialog>, "button");
                    Func<Component> cheats = Open<CheatDialog>;
                    // A user taps once the dialog has come in (its opening takes some frames).
                    int frames = 0;
                    Frames.RunUntil(() => cheats() != null && ++frames > 30);
                    Tap(cheats, "Btn_Cat_Misc");
                    Tap(cheats, "Btn_Cheat_Reset user agreement");
                    Tap(cheats, "categoryButton");
                    Tap(cheats, "Btn_Cat_Economy");
                    Tap(cheats, "Btn_Cat_Currencies");
                    Tap(cheats, "Btn_Cheat_Soft Currency");
                    Frames.RunUntil(() => toasts.Count == 2, "The backend cheat got no answer.");

                    Assert.Equal(new[] { "Cheat Executed", "Cheat Executed" }, toasts);
                }
                finally
                {
                    GlobalContext.GetSignal<ShowToastSignal>().RemoveListener(onToast);
                    SceneManager.SceneBuilder = null;
                    Engine.Reset();
                    TearDown(null);
                    GlobalContext.GetSignal<UnityUpdateSignal>().ClearListeners();
                }
            }
        }

        /// <summary>The open dialog of that type in the running scenes (not the prefab it came from).</summary>
        private static Component Open<T>() where T : ADialog
        {
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }

        /// <summary>Taps the object of that name in the dialog once it is there and takes taps.</summary>
        private static void Tap(Func<Component> dialog, string name)
        {
            GameObject target = null;
            Frames.RunUntil(() => dialog() != null && (target = dialog().GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).FirstOrDefault(o => o.name == name && Taps.TakesTaps(o))) != null, name + " was not there to tap.");
            Taps.Tap(target);
            // Taps come frames apart; what the tap replaced is gone after the frame.
            Engine.Frame();
        }

        /// <summary>The start up to the loaded user: the agreement tapped, the version checked, the login.</summary>
        private static User LogIn(GameObject root)
        {
            WaitForAgreement(root).transform.Find("ConfirmButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new PointerEventData(null));
            Frames.RunUntil(() => GlobalContext.GetModel<IGameState>().IsProfileLoaded, "The profile did not load.");
            return GlobalContext.GetModel<IGameState>().User;
        }

        private static UserAgreementDialog WaitForAgreement(GameObject root)
        {
            UserAgreementDialog agreement = root.GetComponentInChildren<UserAgreementDialog>(true);
            Frames.RunUntil(() => agreement.IsOpen && agreement.IsForeground, "The user agreement was not shown.");
            return agreement;
        }

        private sealed class Backend : IDisposable
        {
            public readonly BackendServer Server;
            public readonly string ApiKey = Guid.NewGuid().ToString("N");
            public readonly string AesKey = Guid.NewGuid().ToString("N").Substring(0, 16);

            public Backend()
            {
                Server = new BackendServer(AesKey, ApiKey, GameData.NewPlayerSetup());
                Server.Start();
            }

            public string Endpoint => Server.Endpoint;

            public void Dispose()
            {
                Server.Dispose();
            }
        }

        /// <summary>The player's first scene against the backend stand-in, torn down afterwards.</summary>
        private static void RunInPlayerScene(Action<Backend, GameObject> body)
        {
            using (Backend backend = new Backend())
            {
                GameObject root = Program.BuildScene(backend.Endpoint, backend.ApiKey, backend.AesKey);
                root.SetActive(true);
                try
                {
                    body(backend, root);
                }
                finally
                {
                    Engine.Reset();
                    TearDown(null);
                    // The timer service stays on the update signal for the app's life; with the
                    // loaded user's timers it would go on ticking into the next test.
                    GlobalContext.GetSignal<UnityUpdateSignal>().ClearListeners();
                }
            }
        }

        /// <summary>
        /// Ends a start: the scene's root goes and the contexts are uninstalled. A context unbinds in
        /// binding order, so a service that on dispose uses one bound before it throws once that one is
        /// gone; uninstalling again goes on past it.
        /// </summary>
        private static void TearDown(GameObject root)
        {
            if (root != null)
            {
                UnityEngine.Object.DestroyImmediate(root);
            }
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
