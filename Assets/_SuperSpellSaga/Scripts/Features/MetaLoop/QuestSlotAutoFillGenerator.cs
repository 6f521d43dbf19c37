/*
 * Randomly assigns the player's free heroes to quest slots by writing QuestSlot.AssignedHero in
 * place. If every slot already has a hero, all are cleared and refilled; otherwise only empty
 * slots are filled and existing assignments stay. Free heroes are unlocked, not already in a slot
 * and not on a running quest. Slots are drawn in random order and each takes a matching hero, the
 * first drawn for the main slot and the highest level for a support slot. TidyUpSlots then moves
 * support heroes forward into earlier empty slots of the same mana type.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using GameUtilities.Common.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	public class QuestSlotAutoFillGenerator
	{
		public void AutoFill(List<Hero> playerHeroes, List<QuestSlot> slots)
		{
			List<QuestSlot> selectedSlots = SelectAndClearSlots(slots);

			List<Hero> unassignedHeroes = new List<Hero>(playerHeroes.Count);

			foreach (Hero playerHero in playerHeroes)
			{
				if (playerHero.IsLocked())
				{
					continue;
				}

				if (IsAssignedToSlot(playerHero, slots))
				{
					continue;
				}

				if (playerHero.RunningQuest != null && playerHero.RunningQuest.GetState() == Assets._SuperSpellSaga.Scripts.Meta.Map.MapReward.ERewardStates.Running)
				{
					continue;
				}

				unassignedHeroes.Add(playerHero);
			}

			Randomizer<QuestSlot> slotRandomizer = new Randomizer<QuestSlot>(selectedSlots);

			while (slotRandomizer.ItemCount > 0 && unassignedHeroes.Count > 0)
			{
				QuestSlot slot = slotRandomizer.GetRandomAndRemove();

				// slots[0] is treated as the main slot: while it is empty and only one free hero
				// remains, other slots are skipped so that hero is kept for it. With an empty main
				// slot, two empty support slots and one hero, any support slot drawn first is
				// passed over and the main slot gets the hero.
				if (slots[0].AssignedHero == null && slots[0] != slot && unassignedHeroes.Count <= 1)
				{
					continue;
				}

				Hero selectedHero = null;
				Randomizer<Hero> heroRandomizer = new Randomizer<Hero>(unassignedHeroes);

				while (heroRandomizer.ItemCount > 0)
				{
					Hero hero = heroRandomizer.GetRandomAndRemove();

					// Heroes whose spell tree lacks the slot's mana type are never chosen for it;
					// a slot with no mana type accepts anyone.
					if (slot.ManaType != null && !hero.SpellTree.SpellTreeDefinition.HasManaType(slot.ManaType))
					{
						continue;
					}

					if (selectedHero == null)
					{
						selectedHero = hero;
					}
					else if (!slot.IsMainSlot && hero.Level > selectedHero.Level)
					{
						selectedHero = hero;
					}
				}

				// With no matching hero the slot stays empty, and it is not tried again because it
				// was already removed from the randomizer.
				if (selectedHero != null)
				{
					unassignedHeroes.Remove(selectedHero);
					slot.AssignedHero = selectedHero;
				}
			}

			TidyUpSlots(selectedSlots);
		}

		/// <summary>
		/// For each empty support slot, takes the hero from the first later filled support slot
		/// with the same mana type (compared by reference). For example, support slots [empty X,
		/// hero X] become [hero X, empty X]. Only the slots that auto-fill worked on are
		/// considered.
		/// </summary>
		private void TidyUpSlots(List<QuestSlot> slots)
		{
			for (int outerIndex = 0; outerIndex < slots.Count; outerIndex++)
			{
				QuestSlot outerSlot = slots[outerIndex];

				if (outerSlot.IsMainSlot || outerSlot.AssignedHero != null)
				{
					continue;
				}

				for (int innerIndex = outerIndex + 1; innerIndex < slots.Count; innerIndex++)
				{
					QuestSlot innerSlot = slots[innerIndex];

					if (innerSlot.IsMainSlot || innerSlot.AssignedHero == null)
					{
						continue;
					}

					if (innerSlot.ManaType != outerSlot.ManaType)
					{
						continue;
					}

					outerSlot.AssignedHero = innerSlot.AssignedHero;
					innerSlot.AssignedHero = null;
					break;
				}
			}
		}

		private bool IsAssignedToSlot(Hero playerHero, List<QuestSlot> slots)
		{
			foreach (QuestSlot slot in slots)
			{
				// Compared by reference, so a hero counts as assigned only if the same object is
				// in a slot.
				if (slot.AssignedHero == playerHero)
				{
					return true;
				}
			}

			return false;
		}

		private List<QuestSlot> SelectAndClearSlots(List<QuestSlot> slots)
		{
			List<QuestSlot> selectedSlots = new List<QuestSlot>(slots);

			// An empty slot list also counts as full here.
			if (IsSlotListFull(selectedSlots))
			{
				foreach (QuestSlot slot in slots)
				{
					slot.AssignedHero = null;
				}

				return selectedSlots;
			}

			// Walking backwards lets RemoveAt drop filled slots without shifting entries that have
			// not been checked yet.
			for (int slotIndex = selectedSlots.Count; slotIndex-- > 0;)
			{
				if (selectedSlots[slotIndex].AssignedHero != null)
				{
					selectedSlots.RemoveAt(slotIndex);
				}
			}

			return selectedSlots;
		}

		private bool IsSlotListFull(List<QuestSlot> selectedSlots)
		{
			foreach (QuestSlot slot in selectedSlots)
			{
				if (slot.AssignedHero == null)
				{
					return false;
				}
			}

			return true;
		}
	}
}
