/*
 * A serializable spell tree: its id, its tree definition id and the list of spell slot states.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendSpellTree {
		public string id;
		public int spellTreeDefinitionId;
		public List<BackendSpell> spellSlotList;
	}
}
