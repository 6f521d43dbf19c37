using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Cheats;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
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
using RSG;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// A purchase the store refuses, a spell point request refused, and the developer's cheats, run in
    /// the player's own first scene against the stand-ins.
    /// </summary>
    [Collection("GlobalContext")]
    public class RefusalsAndCheatsTests
    {
        [Fact]
        public void APurchaseTheStoreRefusesEndsInTheFailureSignal()
        {
            using (PlayerRun run = PlayerRun.Start())
            {
                run.LogIn();
                var failures = new List<Product>();
                Action<Exception, IAPData, Product, IIAPPackage> onFailed = (ex, data, product, package) => failures.Add(product);
                GlobalContext.GetSignal<IAPFailedSignal>().AddListener(onFailed);
                // The shop config lists the data's packs with the store once the user is loaded.
                IShopService shop = GlobalContext.GetService<IShopService>();
                Frames.RunUntil(() => shop.IsInitialized, "The store did not list the packs.");
                string productId = shop.AvailablePackages[0].ProductId;

                shop.PurchaseProduct(productId);
                Frames.RunUntil(() => failures.Count > 0);

                Assert.Equal(productId, Assert.Single(failures).definition.id);
            }
        }

        [Fact]
        public void TheResetAgreementCheatMakesTheNextStartAskAgain()
        {
            using (PlayerRun run = PlayerRun.Start())
            {
                UserAgreementDialog agreement = run.Agreement();
                run.AcceptAgreement();
                Assert.False(agreement.IsOpen);

                var cheats = new List<ICheat>();
                new GameCheater(EAccountLevels.DEVELOPER).FindCheats("Reset user agreement", cheats);
                Assert.Single(cheats).Execute();

                // The next start: the scene is built again while the stored settings stay.
                run.Restart();
                Assert.True(run.Agreement().IsOpen);
            }
        }

        [Fact]
        public void ASecondSpellPointRequestWhileOneIsInFlightIsRefused()
        {
            using (PlayerRun run = PlayerRun.Start())
            {
                User user = run.LogIn();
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
            }
        }

        [Fact]
        public void ADeveloperGoesFromTheOptionsCheatButtonToTheCheatsAndRunsALocalAndABackendCheat()
        {
            // A returning developer past the tutorial: the device holds the account's id.
            using (PlayerRun run = PlayerRun.Returning("developer", account => account["accountLevel"] = "DEVELOPER"))
            {
                var toasts = new List<string>();
                Action<ToastVO> onToast = toast => toasts.Add(toast.Message.Localize());
                GlobalContext.GetSignal<ShowToastSignal>().AddListener(onToast);
                run.AcceptAgreement();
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
    }
}
