/*
 * Manages a fixed, serialized row of slot widgets where index 0 is the main slot and the rest are
 * support slots. SetSlots maps QuestSlot data onto the first N widgets and deactivates the others;
 * CreateSlotList and GetAssignedHeroes read those N back. After initialisation one widget is
 * always the selected slot, starting with the main slot, and UpdateSelectedSlot puts a hero into
 * it, moving the hero out of any other slot. Support slots are selectable only while the list is
 * interactable, the main slot has a hero and the slot is active.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	public class QuestSlotListWidget : AWidget
	{
		public event Action OnSlotSelected;

		public QuestHeroSlotWidget SelectedSlot { get; private set; }

		public bool IsMainSlotSelected { get { return SelectedSlot == slots[0]; } }

		[SerializeField]
		private List<QuestHeroSlotWidget> slots;

		/// <summary>
		/// Set by SetSlots; it stays 0 before the first call, so GetAssignedHeroes and
		/// CreateSlotList return empty lists until then.
		/// </summary>
		private int activeQuestSlotCount;

		/// <summary>
		/// Starts false, so the SetInteractable(true) call during initialisation passes the change
		/// check and applies.
		/// </summary>
		private bool interactable;

		protected override void InitializeWidget()
		{
			base.InitializeWidget();

			for (int i = 0; i < slots.Count; i++)
			{
				QuestHeroSlotWidget slot = slots[i];
				slot.ClickCallback = () => OnSlotClicked(slot);
			}

			SelectedSlot = slots[0];
			SelectedSlot.SetSelectable(true);
			SelectedSlot.SetSelected(true);
			SetInteractable(true);
			UpdateSupportSlotsInteractable();
		}

		public Hero GetMainHero()
		{
			return slots[0].AssignedHero;
		}

		public void SetInteractable(bool interactable)
		{
			if (interactable != this.interactable)
			{
				this.interactable = interactable;
				// The main slot's selectability follows the interactable flag alone; support slots
				// also need a filled main slot.
				slots[0].SetSelectable(interactable);
				UpdateSupportSlotsInteractable();
			}
		}

		public float GetTotalSupportBonus()
		{
			float bonus = 0f;

			// Skip the main hero: index 0.
			for (int i = 1; i < slots.Count; i++)
			{
				QuestHeroSlotWidget slot = slots[i];
				Hero hero = slot.AssignedHero;

				if (hero == null)
				{
					continue;
				}

				// Each support hero adds a bonus based on its level, and the bonuses are summed;
				// empty support slots add nothing.
				bonus += SuperSpellTypes.GetSupportSlotBonus(hero.Level);
			}

			return bonus;
		}

		public bool IsMainSlotFilled()
		{
			return slots[0].AssignedHero != null;
		}

		public void SetSlots(List<QuestSlot> questSlots)
		{
			activeQuestSlotCount = questSlots.Count;

			for (int index = 0; index < slots.Count; index++)
			{
				QuestHeroSlotWidget slot = slots[index];

				if (index < questSlots.Count)
				{
					slot.SetSlotActive(true);

					QuestSlot questSlot = questSlots[index];
					slot.SetSlotActive(true);
					slot.SetManaType(questSlot.ManaType);

					if (questSlot.AssignedHero != null)
					{
						slot.SetHero(questSlot.AssignedHero);
					}
					else
					{
						slot.ClearSlot();
					}
				}
				else
				{
					// Widgets past the quest's slot count are emptied, have their mana icon hidden
					// and are deactivated, which also makes them unselectable.
					slot.ClearSlot();
					slot.SetManaType(null);
					slot.SetSlotActive(false);
				}
			}

			UpdateSupportSlotsInteractable();
		}

		public void Clear()
		{
			foreach (QuestHeroSlotWidget slot in slots)
			{
				slot.ClearSlot();
			}
		}

		public bool UpdateSelectedSlot(Hero hero)
		{
			QuestHeroSlotWidget existingSlot = GetSlotByHero(hero);
			bool didSelect = true;

			// If the hero already sits in the selected slot, a support slot is emptied and false
			// is returned (a toggle off), while the main slot keeps the hero and true is returned.
			// Otherwise the hero goes into the selected slot and leaves its old slot, so a hero in
			// support 2 placed into the main slot empties support 2.
			if (existingSlot == SelectedSlot)
			{
				if (!IsMainSlotSelected)
				{
					SelectedSlot.ClearSlot();
					didSelect = false;
				}
			}
			else
			{
				SelectedSlot.SetHero(hero);

				if (existingSlot != null)
				{
					existingSlot.ClearSlot();
				}
			}

			// Filling or clearing the main slot changes whether supports may be selected, so this
			// refresh follows every change.
			UpdateSupportSlotsInteractable();
			return didSelect;
		}

		public void SelectMainSlot()
		{
			SelectSlot(0);
		}

		public void SelectSlot(int index)
		{
			if (index >= 0 && index < slots.Count)
			{
				SelectSlot(slots[index]);
			}
		}

		public void SelectSlot(QuestHeroSlotWidget slot)
		{
			// Re-selecting the current slot raises no event.
			if (slot != SelectedSlot)
			{
				SelectedSlot.SetSelected(false);
				SelectedSlot = slot;
				SelectedSlot.SetSelected(true);
				OnSlotSelected.TryInvoke();
			}
		}

		public List<Hero> GetAssignedHeroes()
		{
			List<Hero> playerHeroes = new List<Hero>(slots.Count);

			for (int i = 0; i < activeQuestSlotCount; i++)
			{
				// Entries are null for active slots that have no hero.
				playerHeroes.Add(slots[i].AssignedHero);
			}

			return playerHeroes;
		}

		public List<QuestSlot> CreateSlotList()
		{
			List<QuestSlot> questSlots = new List<QuestSlot>(activeQuestSlotCount);

			for (int index = 0; index < activeQuestSlotCount; index++)
			{
				QuestHeroSlotWidget slot = slots[index];
				bool isMainSlot = index == 0;
				questSlots.Add(new QuestSlot(slot.ManaDefinition, isMainSlot)
				{
					AssignedHero = slot.AssignedHero
				});
			}

			return questSlots;
		}

		private QuestHeroSlotWidget GetSlotByHero(Hero hero)
		{
			foreach (QuestHeroSlotWidget slot in slots)
			{
				if (slot.AssignedHero == hero)
				{
					return slot;
				}
			}

			return null;
		}

		private void OnSlotClicked(QuestHeroSlotWidget slot)
		{
			SelectSlot(slot);
		}

		private void UpdateSupportSlotsInteractable()
		{
			bool supportsInteractable = interactable && IsMainSlotFilled();

			for (int index = 1; index < slots.Count; index++)
			{
				QuestHeroSlotWidget slot = slots[index];
				slot.SetSelectable(supportsInteractable && slot.SlotActive);
			}
		}
	}
}
