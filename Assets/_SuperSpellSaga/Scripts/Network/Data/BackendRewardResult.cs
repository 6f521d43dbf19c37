/*
 * Serializable reward payloads. StringIntPair and IntPair fix the generic pair types, and each has
 * a Create factory. BackendRewardResult carries a definition id, an updated user, an
 * extended-reward flag, currency and token amounts, and integer-pair lists that map heroes to
 * runes and keys and map slots to reward definitions, along with spell slot and skin fragment
 * rewards.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class StringIntPair : BackendGenericPair<string, int> {
		/// <summary>
		/// Builds the pair through the parameterless constructor plus an object initializer, not
		/// the two-argument base constructor.
		/// </summary>
		public static StringIntPair Create(string valueOne, int valueTwo) {
			return new StringIntPair {
				valueOne = valueOne,
				valueTwo = valueTwo
			};
		}
	}
	
	[Serializable]
	public class IntPair : BackendGenericPair<int, int> {
		public static IntPair Create(int valueOne, int valueTwo) {
			return new IntPair {
				valueOne = valueOne,
				valueTwo = valueTwo
			};
		}
	}
	
	[Serializable]
	public class BackendRewardResult {
		
		public int definitionId;
		public BackendUser user;
		public bool wasExtendedMatchReward;

		//Rewards
		public int hardCurrency;
		public int softCurrency;
		public int credits;
		public int unlockTokens;
		public int stagePoints;
		/// <summary>
		/// In each IntPair list here, valueOne is the key named first in the field name and
		/// valueTwo is the mapped amount or id.
		/// </summary>
		public List<IntPair> heroDefinitionIdToRunesList;
		public List<BackendSpellSlotReward> spellSlotRewardsList;
		public List<IntPair> mapSlotIdToMapRewardDefinitionIdList;
		public List<IntPair> heroDefinitionIdToKeyAmount;
		public List<BackendSkinFragmentReward> skinFragments;
		
	}
}
