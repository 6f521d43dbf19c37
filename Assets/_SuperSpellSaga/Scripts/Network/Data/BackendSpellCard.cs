/*
 * A serializable deck card: a spell definition id and its level.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class BackendSpellCard {
		
		public int spellDefinitionId;
		public int level;

	}
}
