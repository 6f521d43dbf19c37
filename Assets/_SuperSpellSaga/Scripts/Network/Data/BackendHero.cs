/*
 * A serializable record of one owned hero. It holds the definition and skin ids, level, xp, two
 * elo values, an active flag, runes, keys, counters, owned skins with fragment counts, and the
 * hero's spell tree.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class BackendHero {
		
		public string id;
		public int heroDefinitionId;
        public int skinDefinitionId;
        public int level;
		public int xp;
		public int elo;
		public int skillElo;
		public bool active;
		public int runes;
        public int keys;
        public int spellUnlockCounter;
        public int highestReachedRank;
		
		public List<int> skinIds;
		public List<BackendSkinIdFragmentPair> skinIdToFragments;
		public BackendSpellTree spellTree;
		
	}
}
