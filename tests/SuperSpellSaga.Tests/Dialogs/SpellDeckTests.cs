/*
 * Drives the game frame by frame from a returning player's start to check the shared spell deck
 * dialog. In the first test, a link that lists spells opens them in the dialog, and its equip
 * button writes that deck into the active hero's card deck and the backend account. In the second
 * test, a link made by the game's own share keeps a player name that contains an ampersand. The
 * Spell helper reads spell slots out of the account JSON, and Widgets collects the dialog's spell
 * widgets that both tests compare against.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Dialogs
{
    /// <summary>
    /// A shared spell deck, as its link opens it from the player's start.
    /// </summary>
    [Collection("GlobalContext")]
    public class SpellDeckTests
    {
        /// <summary>
        /// Hierarchy path prefix of the open deck dialog; tap paths and shown-text lookups append
        /// child names to it.
        /// </summary>
        private const string Deck = "DialogController/SpellDeckDialog(Clone)/";

        [Fact]
        public void ASharedDecksLinkOpensItsNineSpellsAndEquipPutsThemIntoTheHerosDeck()
        {
            // The player holds the fire mage's locked water heal unlocked; the shared deck holds it in
            // place of the fire bolt, as the spell tree's share prints it.
            using (PlayerRun run = PlayerRun.Returning("deck-player", account => Spell(account, 104)["level"] = 1))
            {
                run.ToTheMenu();
                // Each id is written into the link followed by 1, so 104 and 102 become
                // "104-1-102-1" in the spells parameter.
                int[] shared = { 104, 102, 105, 106, 107, 108, 103, 109, 110 };
                // The wait covers every widget having its spell, not only the dialog opening, so
                // the comparison below never sees a half-filled list.
                Frames.Play(() => Frames.Open<SpellDeckDialog>() != null && Widgets().All(widget => widget.Spell != null),
                    "url https://share.example/?action=share_deck&player=Ash&hero=1&spells=" + string.Join("-", shared.Select(id => id + "-1")));
                // Both sides are sorted, so only the set of spells counts, not the order the
                // dialog lays them out in.
                Assert.Equal(shared.OrderBy(id => id), Widgets().Select(widget => (int)widget.Spell.Id).OrderBy(id => id));

                // Share, then equip from the share widget; the wait ends once the spell tree
                // dialog is open.
                Frames.Play(() => Frames.Open<SpellTreeDialog>() != null, Deck + "shareButton", Deck + "shareWidget/equipButton");
                List<ISpellCard> cards = new List<ISpellCard>();
                // GetCards fills the list it is given, so the list is created first and read
                // afterwards.
                GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero.SpellTree.GetCardDeck().GetCards(cards);
                Assert.Equal(shared.OrderBy(id => id), cards.Select(card => (int)card.SpellDefinition.Id).OrderBy(id => id));
                // The backend holds the equipped deck: the water heal in a slot, the fire bolt out.
                JObject account = run.Backend.Accounts.Find("deck-player");
                // Polled through Play rather than asserted at once, since the account may change
                // some frames after the client's model; slotIndex -1 marks a spell with no slot.
                Frames.Play(() => (int)Spell(account, 104)["slotIndex"] >= 0 && (int)Spell(account, 101)["slotIndex"] == -1);
            }
        }

        [Fact]
        public void ADeckSharedByAPlayerWithAnAmpersandInItsNameOpensWithThatName()
        {
            // The name is set in the account's scoreObject before the start, so the game's own
            // share builds its link with it.
            using (PlayerRun run = PlayerRun.Returning("deck-sharer", account => account["scoreObject"]["name"] = "Rock & Roll"))
            {
                run.ToTheMenu();
                string link = null;
                // Each log message with the share prefix replaces link with that message's last
                // line; every other message leaves link unchanged.
                Application.LogCallback onLog = (message, stack, type) => link = message.StartsWith("[NativeShare]") ? message.Split('\n').Last() : link;
                // The handler is attached only around the share call, so only log lines written
                // during that call are caught.
                Application.logMessageReceived += onLog;
                GlobalContext.GetService<SharingService>().ShareSpellDeck(GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero);
                Application.logMessageReceived -= onLog;

                // The captured link is fed back in as a url line, the same way as the hand-built
                // link in the first test.
                Frames.Play(() => Frames.Open<SpellDeckDialog>() != null && Widgets().All(widget => widget.Spell != null), "url " + link);
                // The whole name must come through, ampersand included, rather than being cut at
                // the ampersand.
                Assert.Equal("Rock & Roll", Frames.Shown(Deck + "playerNameTxt"));
            }
        }

        /// <summary>
        /// Finds the active hero in the account JSON, then its slot with the given definition id;
        /// First throws when either is missing, which fails the test.
        /// </summary>
        private static JObject Spell(JObject account, int spellDefinitionId)
        {
            JObject hero = (JObject)account["heroList"].First(entry => (bool)entry["active"]);
            return (JObject)hero["spellTree"]["spellSlotList"].First(spell => (int)spell["spellDefinitionId"] == spellDefinitionId);
        }

        private static List<SpellDeckSpellWidget> Widgets()
        {
            // Passing true includes inactive children, so widgets that are not shown are counted
            // too.
            return Frames.Open<SpellDeckDialog>().GetComponentsInChildren<SpellDeckSpellWidget>(true).ToList();
        }
    }
}
