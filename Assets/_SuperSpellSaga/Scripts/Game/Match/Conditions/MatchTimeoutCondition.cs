using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets.GameToolBox.GameUtilities.Conditions.api;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Conditions {
	/// <summary>
	/// Fulfilled once the match has reached the timeout tick, as long as the match's timeout is
	/// enabled.
	/// </summary>
	public class MatchTimeoutCondition : ICondition {
		private readonly IMatchStateModel matchStateModel;
		private readonly int timeoutTick;

		public MatchTimeoutCondition(IMatchStateModel matchStateModel, int timeoutTick) {
			this.matchStateModel = matchStateModel;
			this.timeoutTick = timeoutTick;
		}

		public bool IsFullfilled() {
			return matchStateModel.TimeOutEnabled && matchStateModel.CurrentTick >= timeoutTick;
		}
	}
}
