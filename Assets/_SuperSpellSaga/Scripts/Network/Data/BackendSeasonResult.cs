/*
 * A serializable season outcome: season id, rank, score, top-percent standing and whether the
 * reward was generated.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendSeasonResult {
		public string seasonId;
		public int rank;
		public int score;
		public float topXPercent;
		public bool rewardGenerated;
	}
}
