/*
 * Grants the assigned reward through a cheat backend request, then converts the spell points it
 * gave into unlock tokens. ConvertPoints sends the reward id and passes the result through
 * BackendResponseHandler with a handle registered before the request. It then either shows the
 * rewards dialog and converts once the dialog closes, or converts at once when showRewards is off.
 * BurnSpells gathers the spell point rewards, asks SpellConversionService for the expected token
 * count, runs the conversion and logs the tokens gained against that count.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.SpellConversion;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Debugging
{
	public class UnlockFeatureDebugger : MonoBehaviour
	{
		public RewardDefinition RewardDefinition;

		public bool showRewards;

		[ExposeToEditor]
		private void ConvertPoints()
		{
			if (RewardDefinition == null)
			{
				Debug.LogWarning("No reward definition assigned!");
				return;
			}
			int rewardId = (int)RewardDefinition.Id;
			// Registered before the request is sent; the same handle goes to HandleBackendReward
			// when the response arrives.
			UserUpdateHandle handle = BackendResponseHandler.RegisterUserUpdate();
			CheatBackendRequest.SendRequest<BackendRewardResult>("getReward", rewardId).Then(delegate(BackendRewardResult rewardResult)
			{
				Reward rewardResponse = BackendResponseHandler.HandleBackendReward(handle, EConditionType.NONE, rewardResult, Array.Empty<RewardDetail>());
				if (showRewards)
				{
					// The dialog receives an already resolved promise, because the reward is known
					// at this point.
					RewardsDialogContext context = new RewardsDialogContext
					{
						RewardPromise = RSG.Promise<Reward>.Resolved(rewardResponse)
					};
					// With the dialog shown, conversion waits until the dialog closes.
					context.DialogClosedCallback += delegate
					{
						BurnSpells(rewardResponse);
					};
					GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
				}
				else
				{
					BurnSpells(rewardResponse);
				}
			}).Catch(delegate(Exception ex)
			{
				Debug.LogException(ex);
			});
		}

		private void BurnSpells(Reward reward)
		{
			List<SpellPointsReward> rewards = new List<SpellPointsReward>();
			reward.GetRewards<SpellPointsReward>(ERewardType.SPELL_POINTS, rewards);
			SpellConversionRequest spellConversionRequest = new SpellConversionRequest(reward.DefinitionId);
			foreach (SpellPointsReward item in rewards)
			{
				// Entries whose UnlockedSpell is true are left out of the conversion request.
				if (!item.UnlockedSpell)
				{
					spellConversionRequest.AddSpell(item.Spell, item.SpellPoints);
				}
			}
			// The expected count is taken from the same request before it is sent, so the log
			// compares the service's estimate with the actual response.
			int expectedTokens = GlobalContext.GetService<SpellConversionService>().GetUnlockTokens(spellConversionRequest);
			GlobalContext.GetService<SpellConversionService>().ConvertSpells(spellConversionRequest).Done(delegate(Reward response)
			{
				Debug.LogFormat("Tokens gained: {0} of {1} (expected)", response.GetRewardAmount(ERewardType.UNLOCK_TOKENS), expectedTokens);
			}, Debug.LogException);
		}
	}
}
