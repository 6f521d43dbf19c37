/*
 * Definition asset with a friend bonus name and a minimum score, both held as anti-cheat obscured
 * values, and linked from RewardDefinition.FriendBonusDetails.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[CreateAssetMenu(fileName = "FriendBonusDetail_", menuName = "SuperSpellSaga/Meta/Rewards/Details/Friend Bonus Details")]
	public class FriendBonusDetailsDefinition : ADefinition {

		[SerializeField] private ObscuredString friendBonusName;
		[SerializeField] private ObscuredInt minScore;

		/// <summary>
		/// The setter changes the minimum score on the shared asset instance at runtime.
		/// </summary>
		public ObscuredInt MinScore { get => minScore; set => minScore = value; }

		public ObscuredString FriendBonusName => friendBonusName;
	}
}
