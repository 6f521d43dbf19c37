/*
 * Sends an ad_view record like the plain ad view event. When a reward is given, it also sums each
 * reward item's amount into a per-type metric and records the distinct reward types as one
 * combined attribute.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class AdViewRewardedEvent : ABaseTrackingEvent<AdPlacementId, AdViewAction, Reward>
	{
		public override void OnEventReceived(AdPlacementId placementId, AdViewAction action, Reward reward)
		{
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "ad_view";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Attributes.Add("action", action.ToString());
			trackingData.Attributes.Add("location", placementId.ToString());
			if (reward != null)
			{
				List<string> rewardTypes = new List<string>();
				foreach (IReward rewardItem in reward.Rewards)
				{
					string rewardType = rewardItem.RewardType.ToString().ToLowerInvariant();
					string metricKey = $"reward_quantity_{rewardType}";
					float currentAmount;
					// TryGetValue leaves currentAmount at 0 for a new key, so repeated types add
					// up: two items of the same type with amounts 10 and 5 give that type's metric
					// the value 15.
					trackingData.Metrics.TryGetValue(metricKey, out currentAmount);
					trackingData.Metrics[metricKey] = currentAmount + (float)rewardItem.Amount;
					rewardTypes.Add(rewardType);
				}
				// Duplicates are dropped and the names sorted, so the result does not depend on
				// item order; types b, a, b give "a+b".
				rewardTypes = rewardTypes.Distinct().OrderBy((string r) => r).ToList();
				trackingData.Attributes.Add("reward_type_combination", string.Join("+", rewardTypes.ToArray()));
			}
			Send(trackingData);
		}
	}
}
