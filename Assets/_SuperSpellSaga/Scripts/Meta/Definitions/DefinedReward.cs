/*
 * Serializable pair of any definition asset and an integer weight, embedded in lists such as
 * RewardPair.DefinedRewards; Create builds one from code, since the type has no setters.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[Serializable]
	public class DefinedReward {

		[SerializeField] private ADefinition definition;
		[SerializeField] private int weight;

		public static DefinedReward Create(ADefinition definition, int weight) {
			return new DefinedReward { definition = definition, weight = weight, };
		}

		public ADefinition Definition => definition;
		public int Weight => weight;
	}
}
