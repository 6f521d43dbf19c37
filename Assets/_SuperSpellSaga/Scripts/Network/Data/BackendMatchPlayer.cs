/*
 * A serializable view of one match participant. It holds the spell deck as definition id and level
 * cards, an area id and a seed, the player's name and tag, the clan name and icon, and the hero's
 * definition, skin, level and elo.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Social.Controllers.impl;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendMatchPlayer {
		public List<BackendSpellCard> spellDeck;
		public int areaDefinitionId;
		public int seed;

		public string playerName;
		public string playerTag;
		public string clanName;
		public BackendClanIcon clanIcon;
		
		public int heroDefinitionId;
        public int skinDefinitionId;
        public int heroLevel;
		public int heroElo;
	}
}
