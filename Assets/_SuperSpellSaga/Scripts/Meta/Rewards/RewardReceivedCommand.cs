/*
 * Records a received reward: it logs the reward's condition type and appends the reward to the
 * ReceivedRewards list of the RewardsRuntimeState held by the global runtime-state model.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.RuntimeStates;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Data;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Processors.api;
using Assets._SuperSpellSaga.Scripts.Network.Data.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Services.Campaign;
using Assets._SuperSpellSaga.Scripts.Network.Services.Rewards;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
	public class RewardReceivedCommand : ICommand<Reward>
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RewardReceivedCommand));
		
		public void Execute(Reward reward)
		{
			LOGGER.LogInfo("Reward Received: {0}", reward.ConditionType);
			
			// The add does not check for duplicates, so executing twice with the same reward
			// stores it twice.
			var playerRewardsRuntimeState = GlobalContext.GetModel<IRuntimeStateModel>()
				.GetRuntimeState<RewardsRuntimeState>();
			playerRewardsRuntimeState.ReceivedRewards.Add(reward);
		}
	}
}
