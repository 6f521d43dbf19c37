/*
 * A serializable profile response that bundles the profile, its leaderboard score and clan info.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendPublicProfileResponse {
		
		public BackendPublicProfile publicProfile;
		
		public BackendPlayerScore score;
		public BackendPlayerClanInfo clan;

	}
}
