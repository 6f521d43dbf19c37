/*
 * Holds every reward received during the run as a runtime state, appended to by
 * RewardReceivedCommand.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.RuntimeStates
{
	public class RewardsRuntimeState : IRuntimeState
	{
		public readonly List<Reward> ReceivedRewards = new List<Reward>();
	}
}
