/*
 * A serializable skin fragment grant: the hero id, the skin id and the fragment amount.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendSkinFragmentReward {
		
		public int heroId;
		public int skinId;
		public int amount;
		
	}
}
