/*
 * Stage asset within an area: a name, points and map points, stage rewards, the map slots searched
 * by AreaDefinition.ContainsMapSlot, and season-end rank cap and Vp bonus values.
 * AreaDefinition.IsLastStage finds the final stage by comparing against the Id of the last entry
 * in its list.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[CreateAssetMenu(fileName = "StageDefinition", menuName = "SuperSpellSaga/Meta/Stage - Definition")]
	public class StageDefinition : ADefinition {

		[SerializeField] private string stageName;
		[SerializeField] private int points;
		[SerializeField] private int mapPoints;
		[SerializeField] private RewardDefinition[] stageRewards;
		[SerializeField] private List<MapSlotDefinition> mapSlots;
		[SerializeField] private int seasonEndRankCap;
		[SerializeField] private int seasonEndVpBonus;

		public string StageName => stageName;

		/// <summary>
		/// The int values have setters that change them on the shared asset at runtime.
		/// </summary>
		public int Points {
			get { return points; }
			set { points = value; }
		}

		public List<MapSlotDefinition> MapSlots => mapSlots;

		public int MapPoints {
			get { return mapPoints; }
			set { mapPoints = value; }
		}

		public RewardDefinition[] StageRewards => stageRewards;

		public int SeasonEndRankCap {
			get { return seasonEndRankCap; }
			set { seasonEndRankCap = value; }
		}

		public int SeasonEndVpBonus {
			get { return seasonEndVpBonus; }
			set { seasonEndVpBonus = value; }
		}
	}
}
