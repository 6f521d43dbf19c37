/*
 * Builds a currency_earned record from a reward and sends it on demand to the tracking service in
 * the global context. The constructor fills the source attributes, one metric per currency
 * present, and lists of skin fragment and spell point entries; callers then call Send. A null
 * reward yields no record, so Send does nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using GameUtilities.Communication.Registries;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class CurrencyEarnedTrackingEvent
	{
		/// <summary>
		/// Null exactly when the constructor was given a null reward; Send checks this before
		/// sending.
		/// </summary>
		private readonly TrackingData tData;

		public CurrencyEarnedTrackingEvent(string sourceId, string sourceCategory, Reward reward)
		{
			if (reward != null)
			{
				tData = new TrackingData();
				tData.TrackingName = "currency_earned";
				tData.Attributes = new Dictionary<string, string>();
				tData.Metrics = new Dictionary<string, float>();
				tData.Attributes.Add("source_id", sourceId);
				tData.Attributes.Add("source_category ", sourceCategory);
				AddReward(reward);
			}
			else
			{
				tData = null;
			}
		}

		public void Send()
		{
			if (tData != null)
			{
				GameUtilities.Communication.Registries.impl.GlobalContext.GetService<TrackingService>().SendTrackingData(tData);
			}
		}

		private void AddReward(Reward reward)
		{
			// Each currency adds its metric only when present in the reward; absent currencies are
			// left out rather than sent as 0.
			IReward softCurrency = reward.GetReward<IReward>(ERewardType.SOFT_CURRENCY);
			if (softCurrency != null)
			{
				tData.Metrics.Add("gold_earned", softCurrency.Amount);
			}
			IReward hardCurrency = reward.GetReward<IReward>(ERewardType.HARD_CURRENCY);
			if (hardCurrency != null)
			{
				tData.Metrics.Add("gems_earned", hardCurrency.Amount);
			}
			IReward credits = reward.GetReward<IReward>(ERewardType.CREDITS);
			if (credits != null)
			{
				tData.Metrics.Add("runes_earned", credits.Amount);
			}
			IReward unlockTokens = reward.GetReward<IReward>(ERewardType.UNLOCK_TOKENS);
			if (unlockTokens != null)
			{
				tData.Metrics.Add("tokens_earned", unlockTokens.Amount);
			}
			List<SkinFragmentReward> skinFragments = new List<SkinFragmentReward>();
			reward.GetRewards(skinFragments);
			if (skinFragments.Count > 0)
			{
				List<string> skinFragmentEntries = new List<string>();
				foreach (SkinFragmentReward skinFragment in skinFragments)
				{
					// Entries read skinId_amount; for example, skin 7 with 3 fragments gives
					// "7_3".
					skinFragmentEntries.Add($"{skinFragment.Skin.Id}_{skinFragment.Amount}");
				}
				tData.ObjectAttributes.Add("skin_fragment_earned", skinFragmentEntries);
			}
			List<SpellPointsReward> spellPointsRewards = new List<SpellPointsReward>();
			reward.GetRewards(spellPointsRewards);
			// With no spell point rewards the method ends here, so spells_earned is never added.
			if (spellPointsRewards.Count <= 0)
			{
				return;
			}
			List<string> spellEntries = new List<string>();
			foreach (SpellPointsReward spellPointsReward in spellPointsRewards)
			{
				// Entries read slotId_points; for example, slot 4 with 20 points gives "4_20".
				spellEntries.Add($"{spellPointsReward.Spell.SpellSlotDefinitionId}_{spellPointsReward.SpellPoints}");
			}
			tData.ObjectAttributes.Add("spells_earned", spellEntries);
		}
	}
}
