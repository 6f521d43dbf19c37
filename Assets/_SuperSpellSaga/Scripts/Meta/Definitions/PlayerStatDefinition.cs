/*
 * Asset describing one tracked player statistic: a display name and info text, an EPlayerStatTypes
 * type, a starting value, and a list of milestones that each pair a required counter with a
 * reward.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[CreateAssetMenu(fileName = "PlayerStatDefinition", menuName = "SuperSpellSaga/Meta/PlayerStat - Definition")]
	public class PlayerStatDefinition : ADefinition {

		[SerializeField] private string statName;
		[SerializeField] private string statInfo;

		[SerializeField]
		private EPlayerStatTypes type;

		[SerializeField] private int initValue;
		/// <summary>
		/// Milestones are plain serializable objects stored inside this asset, not separate assets.
		/// </summary>
		[SerializeField] private List<PlayerStatMilestoneDefinition> playerMileStones;

		public string StatName => statName;
		public string StatInfo => statInfo;
		public EPlayerStatTypes Type { get { return type; } }
		public int InitValue => initValue;
		public List<PlayerStatMilestoneDefinition> MileStones => playerMileStones;
	}
}
