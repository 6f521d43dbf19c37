/*
 * Detail asset for season-end rewards: a minimum player position held as an obscured float
 * defaulting to 0, and asset paths to an intro chest prefab typed as ChestResultAnimator and a map
 * chest prefab typed as GameObject, linked from RewardDefinition.SeasonEndRewardDetails.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions.RewardDetails {

	[CreateAssetMenu(fileName = "SeasonEndRewardDetailsDefinition", menuName = "SuperSpellSaga/Meta/Rewards/Details/Season End Reward")]
	public class SeasonEndRewardDetailsDefinition : ADefinition {
		[SerializeField] private ObscuredFloat minPlayerPosition = 0;
		[SerializeField, AssetPath(typeof(ChestResultAnimator))] private string introChestPrefab;
		[SerializeField, AssetPath(typeof(GameObject))] private string mapChestPrefab;

		public ObscuredFloat MinPlayerPosition => minPlayerPosition;
		public string IntroChestPrefab => introChestPrefab;
		public string MapChestPrefab => mapChestPrefab;
	}
}
