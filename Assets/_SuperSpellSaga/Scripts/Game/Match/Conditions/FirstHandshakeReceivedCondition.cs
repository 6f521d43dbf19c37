using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Conditions {
	/// <summary>
	/// Fulfilled once every other player has sent a handshake; a player run by a bot sends none
	/// and does not hold the match up.
	/// </summary>
	public class FirstHandshakeReceivedCondition : ICondition {
		private readonly IPlayerModel playerModel;

		public FirstHandshakeReceivedCondition(IPlayerModel playerModel) {
			this.playerModel = playerModel;
		}

		public bool IsFullfilled() {
			// An offline match (a replay) has no other player sending handshakes.
			if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ConnectionMode == EConnectionModes.Offline) {
				return true;
			}
			foreach (SuperSpellPlayer player in playerModel.GetPlayers()) {
				if (!player.IsLocalPlayer && player.PlayerType != EPlayerTypes.Bot && player.ReportedGameHashes.Count == 0) {
					return false;
				}
			}

			return true;
		}
	}
}
