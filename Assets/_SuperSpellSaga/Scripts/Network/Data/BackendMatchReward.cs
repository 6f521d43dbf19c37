/*
 * A serializable match reward: own rewards, consumed team bonus, a new-highest-rank flag, the
 * opponent's reward and its definition id, and whether a key was consumed.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class BackendMatchReward {

		public BackendRewardResult rewards;
		public float consumedTeamBonus;
		public bool newHighestRankReached;
		public BackendRewardResult opponentReward;
		public int opponentRewardDefinitionId;
		public bool consumedKey;
	}
}
