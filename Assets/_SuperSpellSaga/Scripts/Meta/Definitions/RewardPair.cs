/*
 * Serializable entry in RewardDefinition.RewardList: a reward type, a min and max value that
 * default to -1, a chance that defaults to 1, and a list of weighted definition entries.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[Serializable]
	public class RewardPair {

		[SerializeField] private ERewardType rewardType;
		[SerializeField] private float minValue = -1f;
		[SerializeField] private float maxValue = -1f;
		[SerializeField] private List<DefinedReward> definedRewards;
		[SerializeField] private float chance = 1f;

		public ERewardType RewardType { get => rewardType; set => rewardType = value; }

		public float MinValue { get => minValue; set => minValue = value; }
		public float MaxValue { get => maxValue; set => maxValue = value; }
		/// <summary>
		/// The property is get-only, but it returns the serialized list itself, so adding to it
		/// changes this entry.
		/// </summary>
		public List<DefinedReward> DefinedRewards { get => definedRewards; }
		public float Chance { get => chance; set => chance = value; }
	}
}
