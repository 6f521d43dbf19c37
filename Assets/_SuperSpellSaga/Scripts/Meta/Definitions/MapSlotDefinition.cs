/*
 * Asset for one slot on a stage map, carrying the reward tied to unlocking it and two obscured
 * flags, both true by default, for accepting match quests and ad chests.
 * AreaDefinition.ContainsMapSlot finds slots by their Id.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[CreateAssetMenu(fileName = "MapSlotDefinition", menuName = "SuperSpellSaga/Meta/Map Slot - Definition")]
	public class MapSlotDefinition : ADefinition {

		[SerializeField] private RewardDefinition unlockReward;
		[SerializeField] private ObscuredBool acceptMatchQuests = true;
		[SerializeField] private ObscuredBool acceptAdChests = true;

		public RewardDefinition UnlockReward => unlockReward;
		public ObscuredBool AcceptMatchQuests => acceptMatchQuests;
		public ObscuredBool AcceptAdChests => acceptAdChests;
	}
}
