/*
 * A serializable stat entry: a string key, its counter and its rewardCollected integer.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendPlayerStat {
		
		public string key;
		public int counter;
		public int rewardCollected;
		
	}
}
