/*
 * Models one hero's spell tree: a SpellVO for each usable spell entry of a SpellTreeDefinition,
 * plus deck slots whose categories come from the definition's deck rules. The constructor builds
 * and sorts the slots, then places each spell that has a valid default slot. Moves go through
 * IsSlotAcceptingSpell and AssignSpellToSlot, which keep a slot's Spell and that spell's SlotIndex
 * pointing at each other, with -1 meaning no slot. The nested Serializer writes the tree id and
 * the spells, and on reading rebuilds a fresh tree from the definition and overlays the saved
 * spells through UpdateSpell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.CardDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Persistence.Serializers.api;
using Object = UnityEngine.Object;

/// <summary>
/// Represents a data object for an spell tree. 
/// </summary>
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs
{
    public class SpellTreeVO
    {
        public Hero Owner { get; set; }
        /// <summary>
        /// One slot per unit of each deck rule's Count, sorted by category; the list itself is
        /// fixed but the slots' Spell values change.
        /// </summary>
        public readonly List<DeckSlot> DeckSlots;
        public SpellTreeDefinition SpellTreeDefinition { get; set; }
        public List<SpellVO> SpellList { get; set; }

        public int DeckSlotCount
        {
            get { return DeckSlots.Count; }
        }

        public SpellTreeVO(SpellTreeDefinition spellTreeDefinition)
        {
            SpellTreeDefinition = spellTreeDefinition;
            SpellList = new List<SpellVO>();
            // The capacity is the number of rules, not slots; the list grows as needed, so two
            // rules with counts 3 and 2 give five slots.
            DeckSlots = new List<DeckSlot>(spellTreeDefinition.DeckRules.Count); 

            foreach (SpellCategoryRule rule in spellTreeDefinition.DeckRules)
            {
                for (int i = 0; i < rule.Count; i++) // fill with number of expected SpellSlots for this category
                {
                    DeckSlots.Add(new DeckSlot(rule.category));
                }
            }

            // Sorting groups slots by category before any default spell is placed, so
            // DefaultSlotIndex refers to positions in this sorted order.
            DeckSlots.Sort(SortDeckSlots);

            foreach (SpellTreeSpell spell in SpellTreeDefinition.Spells)
            {
                // An entry with no spell is logged and left out of SpellList, so the tree then
                // holds fewer spells than the definition lists.
                if (spell.Spell == null)
                {
                    Debug.LogError("Missing Spell in: "+spellTreeDefinition.name);
                }
                else
                {
                    // Each spell starts with Level 0 and SlotIndex -1, so it is locked and in no
                    // slot until placed below or overwritten by UpdateSpell.
                    SpellVO spellVo = new SpellVO("-1", spell);
                    spellVo.Owner = this;

                    // Only spells whose default index is inside the slot range are unlocked to
                    // their start level and placed; a default of -1 leaves the spell locked.
                    if (IsValidSlotIndex(spell.DefaultSlotIndex))
                    {
                        spellVo.UnlockSpell();
                        // SlotIndex is set to the default slot, so the spell and the slot point at
                        // each other from the start.
                        DeckSlots[spell.DefaultSlotIndex].Spell = spellVo;
                        spellVo.SlotIndex = spell.DefaultSlotIndex;
                    }

                    SpellList.Add(spellVo);
                }
            }
        }

        private int SortDeckSlots(DeckSlot slotA, DeckSlot slotB)
        {
            return slotA.Category.CompareTo(slotB.Category);
        }

        public SpellVO GetSpell(SpellDefinition spell)
        {
            return GetSpellByDefinitionId((int)spell.Id);
        }

        public SpellVO GetSpellByDefinitionId(int definitionId)
        {
            // List.Find returns null when no spell has this definition id, and the first match if
            // several do.
            return SpellList.Find(spellDef => (definitionId == spellDef.SpellDefinition.Id));
        }

        public SpellVO GetSpell(string spellId)
        {
            // Compares against the string form of each spell's Id; spellId must not be null, since
            // Equals is called on it.
            return SpellList.Find(spellDef => spellId.Equals((string)spellDef.Id));
        }

        public SpellVO GetSpellBySlotId(int spellSlotId)
        {
            // Matches the tree-entry id from SpellSlotDefinition, not a deck position;
            // GetActiveSpell reads by deck position.
            return SpellList.Find(spellSlot => (int)spellSlot.SpellSlotDefinitionId == spellSlotId);
        }
        
        /// <summary>
        /// Builds a new deck on each call with one card per slot in slot order, passing a slot's
        /// Spell even when it is null.
        /// </summary>
        public ISpellCardDeck GetCardDeck()
        {
            SpellCardDeck cardDeck = new SpellCardDeck();

            foreach (DeckSlot slot in DeckSlots)
            {
                cardDeck.Add(slot.Spell);
            }

            return cardDeck;
        }

        /// <summary>
        /// The new spell takes the slot the old one holds; if the old spell is in no slot, nothing
        /// changes and false is returned.
        /// </summary>
        public ObscuredBool ReplaceSpell(SpellVO spellToReplace, SpellVO newSpell)
        {
            if (IsValidSlotIndex(spellToReplace.SlotIndex))
            {
                return AssignSpellToSlot(spellToReplace.SlotIndex, newSpell);
            }

            return false;
        }

        /// <summary>
        /// A slot accepts a spell only if the index is in range, the spell is unlocked and held by
        /// this tree, and its category equals the slot's.
        /// </summary>
        public ObscuredBool IsSlotAcceptingSpell(int slotIndex, SpellVO spell)
        {
            if (!IsValidSlotIndex(slotIndex))
            {
                return false;
            }

            if (spell.IsLocked() || !IsSpellBelongingToSpellTree(spell))
            {
                return false;
            }

            if (DeckSlots[slotIndex].Category != spell.SpellDefinition.Category)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves a spell into a slot while keeping slots and SlotIndex values in step. For example,
        /// with A in slot 0 and B in slot 1, assigning A to 1 puts B in slot 0 with SlotIndex 0 and
        /// A in slot 1; if A was in no slot, B instead gets SlotIndex -1 and leaves the deck.
        /// </summary>
        public ObscuredBool AssignSpellToSlot(int slotIndex, SpellVO spell)
        {
            if (!IsSlotAcceptingSpell(slotIndex, spell))
            {
                return false;
            }

            // Assigning a spell to the slot it already holds succeeds without touching any state.
            if ((int)spell.SlotIndex == slotIndex)
            {
                return true;
            }

            DeckSlot newSlot = DeckSlots[slotIndex];

            // An activated spell leaves its old slot, which takes the displaced spell or becomes
            // empty, so no spell ends up in two slots.
            if (spell.IsActivated)
            {
                int oldSlotIndex = spell.SlotIndex;

                DeckSlot oldSlot = DeckSlots[oldSlotIndex];

                if (newSlot.Spell != null)
                {
                    oldSlot.Spell = newSlot.Spell;
                    oldSlot.Spell.SlotIndex = oldSlotIndex;
                }
                else
                {
                    oldSlot.Spell = null;
                }
            }
            else if (newSlot.Spell != null)
            {
                newSlot.Spell.SlotIndex = -1;
            }

            newSlot.Spell = spell;
            spell.SlotIndex = slotIndex;

            return true;
        }

        /// <summary>
        /// Returns null for an out-of-range index or an empty slot.
        /// </summary>
        public SpellVO GetActiveSpell(int slotIndex)
        {
            if (IsValidSlotIndex(slotIndex))
            {
                return DeckSlots[slotIndex].Spell;
            }

            return null;
        }

        public ObscuredBool IsValidSlotIndex(int index)
        {
            return (index >= 0 && index < DeckSlotCount); 
        }

        /// <summary>
        /// Updates the matching spell of this tree with the values of <code>newSpell</code>. 
        /// </summary>
        public bool UpdateSpell(SpellVO newSpell)
        {
            // Finds the tree's own spell by definition id, copies the saved values onto it, then
            // makes its slot point back at it.
            SpellVO spellToUpdate = GetSpell(newSpell.SpellDefinition);

            if (spellToUpdate == null)
            {
                Debug.LogWarning("Spell does not exist in SpellTree anymore: Spell " + newSpell.SpellDefinition.name);
                return false;
            }

            spellToUpdate.UpdateSpell(newSpell);

            // A spell whose copied SlotIndex is -1 or out of range is put into no slot here.
            if (IsValidSlotIndex(spellToUpdate.SlotIndex))
            {
                DeckSlot updateSlot = DeckSlots[spellToUpdate.SlotIndex];
                if (spellToUpdate.SpellDefinition.Category == updateSlot.Category)
                {
                    //hier muss alter spell aus slot entfernt werden. damit auch case gilt, dass spell von slot A nach B nach A gelegt wird
                    if (updateSlot.Spell != null && updateSlot.Spell != spellToUpdate && (int)updateSlot.Spell.SlotIndex == (int)spellToUpdate.SlotIndex)
                    {
                        //beim laden kann auch der aus dem slot entfernt sein, dann muss dieser nicht auf inactive gesetzt werde
                        updateSlot.Spell.SlotIndex = -1;
                    }

                    // For example, with defaults A in slot 0 and B in slot 1 and saved slots A 1,
                    // B 0: updating A finds B still claiming 1 and sets B to -1; updating B then
                    // finds A claiming 1, not 0, so A is left alone and both end in their saved
                    // slots.
                    updateSlot.Spell = spellToUpdate;
                }
                else
                {
                    // On a category mismatch the slot keeps its spell and only an error is logged;
                    // the method still returns true.
                    LOGGER.LogError("Tried to put spell '{0}' with category '{1}' in slot '{2}' with category '{3}'!",
                        spellToUpdate.SpellDefinition, spellToUpdate.SpellDefinition.Category, spellToUpdate.SlotIndex, updateSlot.Category);
                }
            }

            return true;
        }

        /// <summary>
        /// Adds to the caller's counters without resetting them, so several trees can be summed
        /// into the same two ints. A spell with a next-level cost counts as upgradeable when its
        /// points cover that cost, and also as purchaseable when the currency covers it; there is
        /// no lock check. With 50 currency, a spell holding 12 points against a cost of 10 points
        /// and 80 currency adds 1 to upgradeCount only.
        /// </summary>
        public void AddUpgradeCount(int availableSoftCurrency, ref int upgradeCount, ref int purchaseableCount)
        {
            foreach (SpellVO spell in SpellList)
            {
                SpellUpgradeCost upgradeCost = spell.GetUpgradeCost();

                if (upgradeCost != null && spell.SpellPoints >= upgradeCost.SpellPoints)
                {
                    ++upgradeCount;

                    if (availableSoftCurrency >= upgradeCost.SoftCurrency)
                    {
                        ++purchaseableCount;
                    }
                }
            }
        }

        /// <summary>
        /// List.Contains compares by reference here, as SpellVO does not override Equals(object),
        /// so a spell from another tree is refused even with the same definition.
        /// </summary>
        private bool IsSpellBelongingToSpellTree(SpellVO spell)
        {
            return SpellList.Contains(spell);
        }

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellTreeVO));

        /// <summary>
        /// Stream layout: the tree definition id, the spell count, then one five-int32 record per
        /// spell from SpellVO.Serializer; Deserialize reads in this same order.
        /// </summary>
        public class Serializer : ISerializer<SpellTreeVO>
        {
            private readonly SpellTreeDatabaseService spellTreeDatabase;

            /// <summary>
            /// The database service is fetched from GlobalContext when the serializer is built, so
            /// it must be registered before then.
            /// </summary>
            public Serializer()
            {
                this.spellTreeDatabase = GlobalContext.GetService<SpellTreeDatabaseService>();
            }

            public void Serialize(BinaryWriter writer, SpellTreeVO value)
            {
                writer.Write((int)value.SpellTreeDefinition.Id);

                writer.Write(value.SpellList.Count);

                SpellVO.Serializer spellVOSerializer = new SpellVO.Serializer(value.SpellTreeDefinition);
                foreach (SpellVO spell in value.SpellList)
                {
                    spellVOSerializer.Serialize(writer, spell);
                }
            }

            public SpellTreeVO Deserialize(BinaryReader reader)
            {
                // Both header ints are read before the lookup, so the reader sits at the first
                // spell record whatever the lookup returns.
                ObscuredInt treeId = reader.ReadInt32();

                var spellCount = reader.ReadInt32();
                SpellTreeDefinition spellTreeDefinition = spellTreeDatabase.GetSpellTree(treeId);

                SpellVO.Serializer spellVOSerializer = new SpellVO.Serializer(spellTreeDefinition);
                // For a tree no longer in the database, every spell record is still read; the null
                // definition makes SpellVO.Serializer skip each one, keeping later data aligned,
                // and null is returned.
                if (spellTreeDefinition == null)
                {
                    Debug.LogWarning("Spell Tree does not exist anymore!");

                    for (int j = 0; j < spellCount; j++)
                    {
                        spellVOSerializer.Deserialize(reader);
                    }

                    return null;
                }

                // The tree is first built from the current definition with default placements;
                // saved spells then overlay it one by one, and entries missing from the save keep
                // their defaults.
                SpellTreeVO spellTree = new SpellTreeVO(spellTreeDefinition);

                for (int j = 0; j < spellCount; j++)
                {
                    SpellVO spell = spellVOSerializer.Deserialize(reader);
                    // Null marks a saved spell whose entry no longer exists in the tree; it is
                    // skipped.
                    if (spell != null)
                    {
                        spellTree.UpdateSpell(spell);
                    }
                }
                return spellTree;
            }
        }
    }
}
