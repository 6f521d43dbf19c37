/*
 * A serializable spell slot state: id, slot definition, spell points spent and held, level and its
 * index within the tree.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendSpell {
		public string id;
		public int spellSlotDefinitionId;
		public int spentSpellPoints;
		public int spellPoints;
		public int level;
		public int slotIndex;
		
	}
}
