/*
 * Reward asset combining a star rating, a duration, the condition it applies to, a list of reward
 * pairs, and optional detail assets for spell point, quest, friend bonus, opponent and season-end
 * rewards; AreaDefinition.GetRewards filters these by ConditionType.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Quests;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions.RewardDetails;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[CreateAssetMenu(fileName = "RewardDefinition", menuName = "SuperSpellSaga/Meta/Reward - Definition")]
	public class RewardDefinition : ADefinition {

		/// <summary>
		/// Range limits the inspector value to 1 through 4, and the default is 1.
		/// </summary>
		[Range(1, 4)] [SerializeField] private int starCount = 1;
		/// <summary>
		/// New assets start with a duration of -1 and a weight of 1, and both can be changed at
		/// runtime through their properties.
		/// </summary>
		[SerializeField] private int durationInSeconds = -1;
		[SerializeField] private EConditionType conditionType;
		[SerializeField] private List<RewardPair> rewardList;
		[SerializeField] private RewardDescriptionDefinition description;
		[SerializeField] private RewardDescriptionDefinition[] descriptions;

		[SerializeField] private SpellpointRewardDetailsDefinition spellpointRewardDetails;
		[SerializeField] private QuestDetailsDefinition questDetails;
		[SerializeField] private FriendBonusDetailsDefinition friendBonusDetails;
		[SerializeField] private OpponentRewardDetailsDefinition opponentRewardDetails;
		[SerializeField] private SeasonEndRewardDetailsDefinition seasonEndRewardDetails;
		[SerializeField] private int weight = 1;

		public int StarCount => starCount;

		public int DurationInSeconds {
			get { return durationInSeconds; }
			set { durationInSeconds = value; }
		}

		public EConditionType ConditionType => conditionType;
		public List<RewardPair> RewardList => rewardList;

		/// <summary>
		/// A single set description always wins. Otherwise the index is the absolute hash of
		/// reward.Id modulo the array length: a hash of -7 with 3 descriptions gives 7 % 3 = 1. In
		/// that case descriptions must not be empty, or the modulo throws DivideByZeroException.
		/// </summary>
		public RewardDescriptionDefinition GetDescription(MapReward reward) {
			if (description != null) {
				return description;
			}
			int index = Math.Abs(reward.Id.GetHashCode()) % descriptions.Length;
			return descriptions[index];
		}

		public int Weight {
			get { return weight; }
			set { weight = value; }
		}

		public QuestDetailsDefinition QuestDetails => questDetails;
		public FriendBonusDetailsDefinition FriendBonusDetails => friendBonusDetails;
		public SpellpointRewardDetailsDefinition SpellpointRewardDetails => spellpointRewardDetails;
		public OpponentRewardDetailsDefinition OpponentRewardDetails => opponentRewardDetails;
		public SeasonEndRewardDetailsDefinition SeasonEndRewardDetails => seasonEndRewardDetails;
	}
}
