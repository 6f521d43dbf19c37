/*
 * A serializable public profile: tag, clan tag, creation timestamp as a long, the player's stats
 * and their match list.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Social.Controllers.impl;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	
	[Serializable]
	public class BackendPublicProfile {

		public string tag;
		public string clanTag;
		public long createdAtTimestamp;
		public List<BackendPlayerStat> playerStatList;
		public List<BackendMatch> matchList;

	}
}
