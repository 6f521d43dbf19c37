/*
 * A serializable map reward: reward and area definition ids, a bonus counter, an integer time
 * left, hero slots, assigned heroes and a season id.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendMapReward {
		
		public string id;
		public int rewardDefinitionId;
		public int areaDefinitionId;
		public int bonusCounter;
		public int timeLeft;
		public List<int> heroSlotList;
        public List<int> assignedHeroes;
        public string seasonId;

    }
}
