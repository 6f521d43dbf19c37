/*
 * Sends an ad_view record for an ad view tied to a quest reward, with the ad action, placement and
 * reward type as attributes.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Meta.Map;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class QuestAdViewRewardedEvent : ABaseTrackingEvent<AdPlacementId, AdViewAction, MapReward>
    {
        private const string QuestTimeRewardType = "quest_time_seconds";

        #region Protected methods

        public override void OnEventReceived(AdPlacementId placementId, AdViewAction action, MapReward mapReward)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "ad_view",
                Attributes = new Dictionary<string, string>()
            };

            // The metric key embeds the reward type, giving reward_quantity_quest_time_seconds.
            // Its value is the quest reward's duration in seconds, and the indexer sets the key
            // whether or not it already exists.
            var key = string.Format("reward_quantity_{0}", QuestTimeRewardType);
            trackingData.Metrics[key] = mapReward.RewardDefinition.DurationInSeconds;
            trackingData.Attributes.Add("action", action.ToString());
            trackingData.Attributes.Add("location", placementId.ToString());
            trackingData.Attributes.Add("reward_type_combination", QuestTimeRewardType);

            Send(trackingData);
        }

        #endregion
    }
}
