using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Conditions {
	/// <summary>
	/// Fulfilled while nothing holds the match paused.
	/// </summary>
	public class IsGameUnpausedCondition : ICondition {
		public bool IsFullfilled() {
			return !GlobalContext.GetModel<IMatchPauseModel>().IsPaused;
		}
	}
}
