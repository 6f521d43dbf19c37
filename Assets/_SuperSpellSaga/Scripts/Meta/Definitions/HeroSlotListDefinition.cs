/*
 * Asset holding a list of ManaDefinition entries for hero slots, referenced in arrays by
 * QuestDetailsDefinition.AvailableHeroSlots. It derives from ScriptableObject directly, so it has
 * no inherited Id.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[CreateAssetMenu(fileName = "HeroSlotListDefinition", menuName = "SuperSpellSaga/Meta/Hero Slot List - Definition")]
	public class HeroSlotListDefinition : ScriptableObject {

		[SerializeField] private List<ManaDefinition> heroSlots;

		public List<ManaDefinition> HeroSlots => heroSlots;
	}
}
