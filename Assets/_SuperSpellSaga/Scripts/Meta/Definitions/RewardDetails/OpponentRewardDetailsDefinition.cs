/*
 * Detail asset for opponent rewards, holding a minimal and maximal level delta plus asset paths
 * for a versus visual, typed as Transform, and a result visual, typed as SpellbookAnimator. It
 * derives from ScriptableObject directly, so it has no inherited Id.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions.RewardDetails {

	[CreateAssetMenu(fileName = "OpponentRewardDetailsDefinition", menuName = "SuperSpellSaga/Meta/Rewards/Details/Opponent Reward Details")]
	public class OpponentRewardDetailsDefinition : ScriptableObject {

		[SerializeField] private int minimalLevelDelta;
		[SerializeField] private int maximalLevelDelta;
		[SerializeField, AssetPath(typeof(Transform))] private string vsVisuals;
		[SerializeField, AssetPath(typeof(SpellbookAnimator))] private string resultVisuals;

		public int MinimalLevelDelta => minimalLevelDelta;
		public int MaximalLevelDelta => maximalLevelDelta;
		public string VsVisualsPath => vsVisuals;
		public string ResultVisualsPath => resultVisuals;
	}
}
