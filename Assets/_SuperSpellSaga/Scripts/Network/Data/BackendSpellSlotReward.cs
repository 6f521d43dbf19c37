/*
 * A serializable spell point grant for a hero's slot, with a flag saying whether it can be
 * converted.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class BackendSpellSlotReward {
		
		public int heroDefinitionId;
		public int spellSlotDefinitionId;
		public int spellPoints;
		public bool convertible;
		
	}
}
