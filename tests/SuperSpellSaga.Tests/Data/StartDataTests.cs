using System;
using System.Diagnostics;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.UserAgreement;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using SuperSpellSaga.Backend;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace SuperSpellSaga.Tests.Data
{
    /// <summary>
    /// The start flow on the game's data: a new account made from the data's user setup loads
    /// into the local user with the start hero, its spell tree, deck and currencies.
    /// </summary>
    [Collection("GlobalContext")]
    public class StartDataTests
    {
        [Fact]
        public void TheStartFlowLoadsTheNewAccountWithTheDatasStartHero()
        {
            string apiKey = Guid.NewGuid().ToString("N");
            string aesKey = Guid.NewGuid().ToString("N").Substring(0, 16);
            BackendServer backend = new BackendServer(aesKey, apiKey, GameData.NewPlayerSetup());
            {
                backend.Start();
                GameObject root = Program.BuildScene(backend.Endpoint, apiKey, aesKey);
                User loaded = null;
                Action<User> onLoaded = user => loaded = user;
                GlobalContext.GetSignal<UserLoadedSignal>().AddListener(onLoaded);
                root.SetActive(true);
                try
                {
                    UserAgreementDialog agreement = root.GetComponentInChildren<UserAgreementDialog>(true);
                    Frames.RunUntil(() => agreement.IsOpen && agreement.IsForeground);
                    // Nothing reaches the backend before the agreement is accepted.
                    Assert.Equal(0, backend.Accounts.Count);
                    agreement.transform.Find("ConfirmButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new PointerEventData(null));
                    Frames.RunUntil(() => loaded != null, "UserLoadedSignal did not fire.");

                    UserDefinition setup = GameData.Asset<GameDatabase>("GameDatabase").UserSetup;
                    Hero hero = loaded.HeroStorage.ActiveHero;
                    Assert.Same(setup.StartHero, hero.Definition);
                    Assert.Same(setup.StartHero.SpellTree, hero.SpellTree.SpellTreeDefinition);
                    Assert.Equal(setup.StartHero.DefaultSkin.Id, hero.ActiveSkin.Definition.Id);
                    var deck = hero.SpellTree.DeckSlots.Select(slot => slot.Spell.SpellDefinition);
                    var defaultSpells = setup.StartHero.SpellTree.Spells.Where(spell => spell.DefaultSlotIndex >= 0).Select(spell => spell.Spell);
                    Assert.Equal(defaultSpells.OrderBy(spell => (int)spell.Id), deck.OrderBy(spell => (int)spell.Id));
                    Assert.Equal(setup.StartSoftCurrency, (int)loaded.SoftCurrency);
                    Assert.Equal(setup.StartHardCurrency, (int)loaded.HardCurrency);
                    Assert.Equal((int)setup.StartArea.Id, loaded.AreaDefinitionId.Value);
                }
                finally
                {
                    GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(onLoaded);
                    // The requests the loaded game goes on sending end here, not in the next test.
                    backend.Dispose();
                    Stopwatch flush = Stopwatch.StartNew();
                    while (flush.ElapsedMilliseconds < 500)
                    {
                        Engine.Frame();
                        System.Threading.Thread.Sleep(16);
                    }
                    Engine.Reset();
                    foreach (string context in GlobalContext.InstalledContexts.Reverse().ToArray())
                    {
                        Uninstall(context);
                    }
                    // The timer service stays on the update signal for the app's life; with the
                    // loaded user's timers it would go on ticking into the next test.
                    GlobalContext.GetSignal<UnityUpdateSignal>().ClearListeners();
                }
            }
        }

        /// <summary>Services that use an earlier-unbound service on dispose throw; uninstalling again goes on past them.</summary>
        private static void Uninstall(string context)
        {
            for (int attempt = 0; attempt < 100; attempt++)
            {
                try
                {
                    GlobalContext.UninstallContext(context);
                    return;
                }
                catch (NullReferenceException)
                {
                }
            }
        }
    }
}
