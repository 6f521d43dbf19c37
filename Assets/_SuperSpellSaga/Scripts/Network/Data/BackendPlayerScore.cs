/*
 * A serializable leaderboard entry: tags, name, board, country, skin and hero ids, the regular and
 * hall-of-fame scores, and past season results.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendPlayerScore {
		
		public string tag;
		public string clanTag;
		public string name;
		public string board;
		public string country;
		public int skinId;
		public int heroId;
		public int score;
		public int hallOfFameScore;
		public List<BackendSeasonResult> seasonResults;
		
	}
}
