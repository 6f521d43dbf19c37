/*
 * A condition that counts the players whose IsKilled is false and is fulfilled once that count
 * reaches requiredCount. Each call counts again from scratch, so it follows the model's current
 * state.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Conditions {
	/// <summary>
	/// Fulfilled while at least the given number of players is not killed.
	/// </summary>
	public class EnoughParticipantsAliveCondition : ICondition {
		private readonly IPlayerModel playerModel;
		private readonly int requiredCount;

		public EnoughParticipantsAliveCondition(IPlayerModel playerModel, int requiredCount) {
			this.playerModel = playerModel;
			this.requiredCount = requiredCount;
		}

		public bool IsFullfilled() {
			int alive = 0;
			foreach (SuperSpellPlayer player in playerModel.GetPlayers()) {
				if (!player.IsKilled) {
					alive++;
				}
			}

			// Example: with requiredCount 2 and three players, two of them killed, alive is 1 and
			// the condition fails. A requiredCount of 0 or less is always fulfilled.
			return alive >= requiredCount;
		}
	}
}
