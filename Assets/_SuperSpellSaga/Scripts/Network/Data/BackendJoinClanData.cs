/*
 * A serializable request to join a clan, given by its clan tag and a token.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Social.Controllers.impl;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendJoinClanData {
		public string clanTag;
		public string token;
	}
}
