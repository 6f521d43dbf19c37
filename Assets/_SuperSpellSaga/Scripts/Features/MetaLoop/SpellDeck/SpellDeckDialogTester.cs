/*
 * Inspector helper that opens the spell deck dialog by dispatching ShowSpellDeckSignal with a
 * SharedSpellDeck named "Tester" for the chosen hero. The deck is built one of three ways: from
 * the Spells list at a single SpellLevel, from the hero's first nine spell tree entries at level
 * 1, or with a null card list and hero id -14. CopyDeck fills Spells with those hero spell tree
 * entries that have a default slot index of zero or more.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.DailyBonus;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;
using Packages.Syrarel.Runtime.Attributes;
using Assets._SuperSpellSaga.Scripts.Features.Social.Views.ShareUrlDialog;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck
{
    public class SpellDeckDialogTester : MonoBehaviour
    {
        public CharacterDefinition Hero;
        public List<SpellDefinition> Spells;

        /// <summary>
        /// Level given to every card that TestIt builds.
        /// </summary>
        public int SpellLevel = 1;
        
        [ContextMenu("Test it")]
        [ExposeToEditor("Test spell list", true, false)]
        public void TestIt()
        {
            SpellCardDeck spellCardDeck = new SpellCardDeck();
            foreach (SpellDefinition spell in Spells)
            {
                // Cards follow the order of the Spells list; the dialog sorts its own copy in any
                // case.
                spellCardDeck.Add(new SimpleSpellCard(SpellLevel, spell));
            }
            SharedSpellDeck deck = new SharedSpellDeck("Tester", spellCardDeck, (int) Hero.Id);
            GlobalContext.GetSignal<ShowSpellDeckSignal>().Dispatch(deck);
        }

        [ContextMenu("Test with default deck")]
        [ExposeToEditor("Test default deck", true, false)]
        public void TestWithDefaultDeck()
        {
            SpellCardDeck spellCardDeck = new SpellCardDeck();
            // Requires the hero's spell tree to have at least nine spells; these cards all use
            // level 1 rather than SpellLevel.
            for (int i = 0; i < 9; i++)
            {
                SpellTreeSpell spellTreeSpell = this.Hero.SpellTree.Spells[i];
                spellCardDeck.Add(new SimpleSpellCard(1, spellTreeSpell.Spell));
            }
            SharedSpellDeck deck = new SharedSpellDeck("Tester", spellCardDeck, (int) Hero.Id);
            GlobalContext.GetSignal<ShowSpellDeckSignal>().Dispatch(deck);
        }

        [ContextMenu("Test it")]
        [ExposeToEditor("Copy hero deck to list", true, false)]
        public void CopyDeck()
        {
            // Replaces the list's contents instead of appending to them.
            Spells.Clear();
            foreach (SpellTreeSpell treeSpell in Hero.SpellTree.Spells)
            {
                // Only spells with a DefaultSlotIndex of zero or more are copied, in spell tree
                // order.
                if (treeSpell.DefaultSlotIndex >= 0)
                {
                    Spells.Add(treeSpell.Spell);
                }
            }
        }

        [ContextMenu("Test invalid")]
        [ExposeToEditor("Test invalid deck", true, false)]
        public void TestInvalidDeck()
        {
            // Dispatches a deck with a null card list and hero id -14.
            SharedSpellDeck deck = new SharedSpellDeck("Tester", null, -14);
            GlobalContext.GetSignal<ShowSpellDeckSignal>().Dispatch(deck);
        }
    }
}
