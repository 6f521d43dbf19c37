/*
 * A serializable list of leaderboard entries, which ParseList turns into PlayerScore objects for
 * one board.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendPlayerScoreList {

		public List<BackendPlayerScore> value;
		
		/// <summary>
		/// Returns a new list every call, and an empty one when value is null. The order of the
		/// entries is kept.
		/// </summary>
		public List<PlayerScore> ParseList(string board) {
			List<PlayerScore> parsedList = new List<PlayerScore>();
			
			if (this.value != null) {
				
				// Only the exact string "hallOfFame" filters on hallOfFameScore. Any other board,
				// null included, filters on score.
				if (board == "hallOfFame") {
					this.value.ForEach(x => TryAddScore(x, parsedList, x.hallOfFameScore));
				} else {
					this.value.ForEach(x => TryAddScore(x, parsedList, x.score));
				}
			}
			
			return parsedList;
		}

		/// <summary>
		/// Adds the entry only when the chosen score is above zero. For example, scores 5, 0 and -1
		/// keep only the first.
		/// </summary>
		private static void TryAddScore(BackendPlayerScore backendScore, List<PlayerScore> list, int check) {
			if (check > 0) {
				list.Add(new PlayerScore(backendScore));
			}
		}
	}
}
