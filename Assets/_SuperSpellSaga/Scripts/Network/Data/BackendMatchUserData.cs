/*
 * A serializable list of a match's players, each stored under an integer key.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	/// <summary>
	/// This fixes the pair types to an integer and a match player, so the list can be declared with
	/// a concrete element type.
	/// </summary>
	[Serializable]
	public class BackendIntMatchPlayerPair : BackendGenericPair<int, BackendMatchPlayer> {}
	
	[Serializable]
	public class BackendMatchUserData {
		
		public string matchId;
		public List<BackendIntMatchPlayerPair> matchPlayerList;
		
	}
}
