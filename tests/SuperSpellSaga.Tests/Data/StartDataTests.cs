/*
 * Drives the start flow from a fresh PlayerRun. The test listens for UserLoadedSignal, shows the
 * agreement, checks that the backend holds no account yet, accepts the agreement and pumps frames
 * until the user loads. It then compares the loaded hero, skin, deck, currencies and area with the
 * UserSetup of the GameDatabase asset.
 */
using System;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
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
            // Disposing the run at the end of the using block ends it before the next test in the
            // collection starts.
            using (PlayerRun run = PlayerRun.Start())
            {
                User loaded = null;
                // The listener captures the loaded user into the local variable, which the frame
                // loop below polls.
                Action<User> onLoaded = user => loaded = user;
                GlobalContext.GetSignal<UserLoadedSignal>().AddListener(onLoaded);
                run.Agreement();
                // Nothing reaches the backend before the agreement is accepted.
                Assert.Equal(0, run.Backend.Accounts.Count);
                run.AcceptAgreement();
                // RunUntil keeps pumping frames until the listener has fired, and fails with the
                // given message if it never does.
                Frames.RunUntil(() => loaded != null, "UserLoadedSignal did not fire.");

                UserDefinition setup = GameData.Asset<GameDatabase>("GameDatabase").UserSetup;
                Hero hero = loaded.HeroStorage.ActiveHero;
                Assert.Same(setup.StartHero, hero.Definition);
                Assert.Same(setup.StartHero.SpellTree, hero.SpellTree.SpellTreeDefinition);
                Assert.Equal(setup.StartHero.DefaultSkin.Id, hero.ActiveSkin.Definition.Id);
                var deck = hero.SpellTree.DeckSlots.Select(slot => slot.Spell.SpellDefinition);
                // The expected deck is made of the start hero's spells with a DefaultSlotIndex of
                // 0 or more; spells with a negative index are left out. Both sides are ordered by
                // Id, so the order of the slots does not matter.
                var defaultSpells = setup.StartHero.SpellTree.Spells.Where(spell => spell.DefaultSlotIndex >= 0).Select(spell => spell.Spell);
                Assert.Equal(defaultSpells.OrderBy(spell => (int)spell.Id), deck.OrderBy(spell => (int)spell.Id));
                Assert.Equal(setup.StartSoftCurrency, (int)loaded.SoftCurrency);
                Assert.Equal(setup.StartHardCurrency, (int)loaded.HardCurrency);
                Assert.Equal((int)setup.StartArea.Id, loaded.AreaDefinitionId.Value);
            }
        }
    }
}
