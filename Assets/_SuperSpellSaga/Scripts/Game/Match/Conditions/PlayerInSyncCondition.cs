using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Conditions {
	/// <summary>
	/// Fulfilled when every other player has reported the current turn (or a later one), so the
	/// next turn may start. While a player lags behind, the match is marked as synchronizing.
	/// </summary>
	public class PlayerInSyncCondition : ICondition {
		private readonly IPlayerModel playerModel;
		private readonly IMatchStateModel matchStateModel;
		private readonly IMatchConfigurationModel matchConfigurationModel;

		public PlayerInSyncCondition(IPlayerModel playerModel, IMatchStateModel matchStateModel, IMatchConfigurationModel matchConfigurationModel) {
			this.playerModel = playerModel;
			this.matchStateModel = matchStateModel;
			this.matchConfigurationModel = matchConfigurationModel;
		}

		public bool IsFullfilled() {
			// An offline match (a replay) has no other player reporting turns.
			if (matchConfigurationModel.GameMode.ConnectionMode == EConnectionModes.Offline) {
				return true;
			}
			int currentTurn = matchStateModel.CurrentTurn;
			foreach (SuperSpellPlayer player in playerModel.GetPlayers()) {
				if (!player.IsLocalPlayer && player.ReportedTurn < currentTurn) {
					// The synchronization is switched off again by the next turn start.
					if (!matchStateModel.IsSynching) {
						GlobalContext.GetSignal<UpdateMatchStateSynchronizationSignal>().Dispatch(true);
					}
					return false;
				}
			}

			return true;
		}
	}
}
