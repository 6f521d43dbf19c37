/*
 * A condition that returns the match state model's IsMatchRunning flag. The flag is read again on
 * every call, so the result follows changes to the model without being reset.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Conditions {
	/// <summary>
	/// Fulfilled while the match is running.
	/// </summary>
	public class IsMatchRunningCondition : ICondition {
		private readonly IMatchStateModel matchStateModel;

		public IsMatchRunningCondition(IMatchStateModel matchStateModel) {
			this.matchStateModel = matchStateModel;
		}

		public bool IsFullfilled() {
			return matchStateModel.IsMatchRunning;
		}
	}
}
