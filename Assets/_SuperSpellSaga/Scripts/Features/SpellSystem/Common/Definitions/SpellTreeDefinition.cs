/*
 * Defines a spell tree: its spell slots, deck rules taken from a separate rules asset, a content
 * draft, and a mana drop cycle. Lookups scan the lists linearly and return the first match, with
 * different conventions for a miss: null from the slot lookups, -1 for unlock level, and 9999 for
 * index. HasSpell relies on that -1, so a slot whose unlock level is left at its -1 default counts
 * as absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.GameData.SpellTrees;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
   [CreateAssetMenu(fileName = "SpellTreeDefinition", menuName = "SuperSpellSaga/Spells/Spell Tree")]
   public class SpellTreeDefinition : ADefinition
   {
      [TextArea(3, 6)]
      public string Info;

      public List<SpellTreeSpell> Spells
      {
         get { return spells; }
      }

      /// <summary>
      /// Reads through the referenced rules asset, so that asset must be assigned.
      /// </summary>
      public List<SpellCategoryRule> DeckRules
      {
         get { return deckRules.DeckRules; }
      }

      /// <summary>
      /// Order of the array is the order of the cycle, and the same mana may appear more than once.
      /// </summary>
      public ManaDefinition[] ManaDropCycle
      {
         get { return manaDropCycle; }
      }

      public SpellTreeContentDraftDefinition Draft
      {
         get { return draft; }
      }

      [SerializeField]
      private List<SpellTreeSpell> spells;

      [SerializeField]
      private SpellTreeRulesDefinition deckRules;

      [SerializeField]
      private SpellTreeContentDraftDefinition draft;

      [SerializeField]
      private ManaDefinition[] manaDropCycle;
      
      /// <summary>
      /// Reuses the caller's list: it clears it, then adds each distinct non-null mana in
      /// first-appearance order. For example, the cycle [Fire, Water, Fire, null] yields [Fire,
      /// Water].
      /// </summary>
      public void GetUsedManaTypes(List<ManaDefinition> container)
      {
         container.Clear();
         foreach (ManaDefinition manaPlug in manaDropCycle)
         {
            if (manaPlug != null && !container.Contains(manaPlug))
            {
               container.Add(manaPlug);
            }
         }
      }

      /// <summary>
      /// Matches by Id rather than by reference, so a different asset instance with the same Id
      /// still counts. A null argument returns false, and null cycle slots are skipped.
      /// </summary>
      public bool HasManaType(ManaDefinition manaDefinition)
      {
         if (manaDefinition == null)
         {
            return false;
         }

         foreach (ManaDefinition manaPlug in manaDropCycle)
         {
            if (manaPlug == null)
            {
               continue;
            }

            if (manaPlug.Id == manaDefinition.Id)
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Returns the first slot whose Id equals the argument, or null when none matches. It behaves
      /// the same as GetSpellSlot.
      /// </summary>
      public SpellTreeSpell GetSpellTreeSpell(ObscuredInt spellSlotId)
      {
         return spells.Find(spellInList => spellInList.Id == spellSlotId);
      }
      

      public SpellTreeSpell GetSpellSlot(ObscuredInt id)
      {
         return spells.Find(spell => spell.Id == id);
      }

      /// <summary>
      /// True only when the spell is found and its slot's unlock level is 0 or more. A slot left at
      /// unlock level -1 makes this false even though the spell is listed.
      /// </summary>
      public bool HasSpell(SpellDefinition spell)
      {
         return GetSpellUnlockLevel(spell) >= 0;
      }

      /// <summary>
      /// Compares spell Ids and returns the unlock level of the first matching slot, or -1 when no
      /// slot matches.
      /// </summary>
      public ObscuredInt GetSpellUnlockLevel(SpellDefinition spell)
      {
         foreach (SpellTreeSpell spellSlot in Spells)
         {
            if (spellSlot.spell.Id == spell.Id)
            {
               return spellSlot.SpellUnlockLevel;
            }
         }
         return -1;
      }
      
      /// <summary>
      /// Returns the zero-based position of the first slot whose spell Id matches, counted in list
      /// order. For example, a match in the third slot returns 2.
      /// </summary>
      public ObscuredInt GetSpellIndex(SpellDefinition spell)
      {
         //9999: not in spelltree!
         int currentIndex = 0;
         foreach (SpellTreeSpell spellSlot in Spells)
         {
            if (spellSlot.spell.Id == spell.Id)
            {
               return currentIndex;
            }

            ++currentIndex;
         }
         // Sentinel for a spell that is not in the tree, as the comment above notes. Callers must
         // check for 9999 rather than for a negative value.
         return 9999;
      }
   }
}
