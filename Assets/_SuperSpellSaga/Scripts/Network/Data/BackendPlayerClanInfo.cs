/*
 * A serializable summary of a player's clan: its name, the player's member level and the clan
 * icon.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Social.Controllers.impl;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendPlayerClanInfo {
		public string name;
		public int memberLevel;
		public BackendClanIcon icon;
        
    }
}
