using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Cheats;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using RSG;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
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
                InAppPurchaseDefinition pack = ScriptableObject.CreateInstance<InAppPurchaseDefinition>();
                typeof(InAppPurchaseDefinition).GetField("productIdOverrides", Instance).SetValue(pack, new List<StoreProductIdPair>());
                pack.ProductId = "pack.small";
                GlobalContext.GetModel<GameDatabaseModel>().Database.ShopDatabase.IapPacks.Add(pack);
                // The shop lists its packages by the player's area.
                ChainOfOneArea();
                var failures = new List<Product>();
                Action<Exception, IAPData, Product, IIAPPackage> onFailed = (ex, data, product, package) => failures.Add(product);
                GlobalContext.GetSignal<IAPFailedSignal>().AddListener(onFailed);
                try
                {
                    // What the shop config does once the user is loaded; the store answers a frame later.
                    UnityShopService shop = (UnityShopService)GlobalContext.GetService<IShopService>();
                    shop.Init(UnityShopService.GetAllIAPPackages());
                    Frames.RunUntil(() => shop.IsInitialized);

                    shop.PurchaseProduct("pack.small");
                    Frames.RunUntil(() => failures.Count > 0);

                    Assert.Equal("pack.small", Assert.Single(failures).definition.id);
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
                // A player in a clan whose area shares the spell's category, with one unlocked spell.
                User user = GlobalContext.GetModel<IGameState>().User;
                user.PlayerTag = "P1";
                user.Clan = new Clan();
                user.Clan.Update(new BackendClan
                {
                    tag = "CLAN1",
                    icon = new BackendClanIcon(),
                    memberList = new List<BackendClanMember> { new BackendClanMember { tag = "P1", scoreObject = new BackendPlayerScore { tag = "P1", seasonResults = new List<BackendSeasonResult>() } } }
                });
                var assets = new Dictionary<Type, ScriptableObject>();
                var category = (SpellCategoryDefinition)EmptyAsset(typeof(SpellCategoryDefinition), assets);
                category.UpgradeCosts.Add(new SpellUpgradeCost());
                AreaDefinition area = ChainOfOneArea();
                var sharing = (SpellSharingDefinition)EmptyAsset(typeof(SpellSharingDefinition), assets);
                FieldInfo categories = typeof(SpellSharingDefinition).GetField("categories", Instance);
                object entry = Activator.CreateInstance(categories.FieldType.GetGenericArguments()[0], true);
                entry.GetType().GetField("Category").SetValue(entry, category);
                entry.GetType().GetField("RequestSize").SetValue(entry, 10);
                ((System.Collections.IList)categories.GetValue(sharing)).Add(entry);
                typeof(AreaDefinition).GetField("spellSharingDefinition", Instance).SetValue(area, sharing);
                var spellDefinition = (SpellDefinition)EmptyAsset(typeof(SpellDefinition), assets);
                typeof(SpellDefinition).GetField("category", Instance).SetValue(spellDefinition, category);
                var character = (CharacterDefinition)EmptyAsset(typeof(CharacterDefinition), assets);
                var hero = new Hero("H1", character);
                hero.SpellTree.Owner = hero;
                var spell = new SpellVO("S1", new SpellTreeSpell { spell = spellDefinition, id = 2 }) { Owner = hero.SpellTree, Level = 1 };
                var sharingService = GlobalContext.GetService<SpellSharingService>();

                IPromise first = sharingService.RequestSpellPoints(spell, false);
                Exception refused = null;
                sharingService.RequestSpellPoints(spell, false).Catch(ex => refused = ex);

                Assert.Equal(PromiseState.Pending, ((Promise)first).CurState);
                Assert.Equal("Already starting a request!", refused?.Message);
            });
        }

        /// <summary>The player's area, the one area of the database's chain.</summary>
        private static AreaDefinition ChainOfOneArea()
        {
            AreaDefinition area = GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
            typeof(AreaDefinition).GetField("nextArea", Instance).SetValue(area, null);
            typeof(ADefinition).GetField("id", Instance).SetValue(area, (ObscuredInt)1);
            GlobalContext.GetModel<IGameState>().User.AreaDefinitionId.Value = 1;
            return area;
        }

        /// <summary>A data asset as the player's loader leaves one that its file does not fill.</summary>
        private static ScriptableObject EmptyAsset(Type type, Dictionary<Type, ScriptableObject> loaded)
        {
            return (ScriptableObject)typeof(Program).GetMethod("CreateEmptyAsset", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { type, loaded });
        }

        private static UserAgreementDialog WaitForAgreement(GameObject root)
        {
            UserAgreementDialog agreement = root.GetComponentInChildren<UserAgreementDialog>(true);
            Frames.RunUntil(() => agreement.IsOpen && agreement.IsForeground, "The user agreement was not shown.");
            return agreement;
        }

        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        private sealed class Backend : IDisposable
        {
            public readonly BackendServer Server;
            public readonly string ApiKey = Guid.NewGuid().ToString("N");
            public readonly string AesKey = Guid.NewGuid().ToString("N").Substring(0, 16);

            public Backend()
            {
                Server = new BackendServer(AesKey, ApiKey, new NewPlayerSetup());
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
                    TearDown(null);
                    Engine.Reset();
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
