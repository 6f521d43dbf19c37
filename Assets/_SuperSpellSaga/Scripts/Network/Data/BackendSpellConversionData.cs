/*
 * A serializable request that converts spell points for a slot. Unlike other records, the hero id
 * here is a string.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendSpellConversionData {
		
		public string heroId;
		public int spellSlotDefinitionId;
		public int spellPoints;
        
	}
}
