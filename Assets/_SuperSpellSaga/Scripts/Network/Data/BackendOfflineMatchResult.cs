/*
 * A serializable offline match outcome: the opponent type, the bot's info and the match result.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	

	[Serializable]
	public class BackendOfflineMatchResult {
		
		public string opponentType;
		public BackendMatchBotInfo opponentInfo;
		
		public BackendMatchResult matchResult; 
		
	}
}
