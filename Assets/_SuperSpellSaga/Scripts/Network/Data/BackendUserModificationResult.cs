/*
 * Holds the reward result, plus a private list of purchase rewards.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	public class BackendUserModificationResult {
		
		public BackendRewardResult rewards;
		private List<BackendIAPReward> iapRewards;
		
	}
}
