/*
 * Serializable record of a match outcome: id, winner, the winner's remaining hp and the replay.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    [Serializable]
	public class BackendMatchResult
	{
		public string matchId;
		public string winnerId;
		public float winnerHp;
		public string replay;
    }
}
