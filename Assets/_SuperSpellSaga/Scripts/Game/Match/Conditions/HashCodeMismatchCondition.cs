using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Models;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Conditions {
	/// <summary>
	/// Fulfilled while no game state hash mismatch waits to be handled. Without a handshake model
	/// (a match with no remote players) there is nothing to mismatch.
	/// </summary>
	public class HashCodeMismatchCondition : ICondition {
		public bool IsFullfilled() {
			HandshakeModel handshakeModel = GlobalContext.GetModel<HandshakeModel>();
			return handshakeModel == null || !handshakeModel.HasUnhandledMismatches;
		}
	}
}
