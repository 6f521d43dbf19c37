/*
 * Builds the leaderboard request settings from a LeaderboardSettings object.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Entities.impl;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	public class BackendLeaderboardSettings {
		
		public int limit;
		public string min;
		public string max;
		public string board;
		
		/// <summary>
		/// Copies the limit and the board name as they are. It turns RangeMin and RangeMax into
		/// strings with ToString, so min and max are sent as text.
		/// </summary>
		public BackendLeaderboardSettings(LeaderboardSettings settings) {
			this.limit = settings.Limit;
			this.min = settings.RangeMin.ToString();
			this.max = settings.RangeMax.ToString();
			this.board = settings.Board;
		}
		
	}
}
