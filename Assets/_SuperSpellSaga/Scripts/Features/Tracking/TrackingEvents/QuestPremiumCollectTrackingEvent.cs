/*
 * Tracks a premium quest collection. It sends a purchase_item record with the skipped time as
 * quantity and the gem cost as gems_spent, then a quests record with action finished. A null quest
 * sends nothing.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class QuestPremiumCollectTrackingEvent : ABaseTrackingEvent<MapReward, int, int>
    {
        #region Protected methods

        public override void OnEventReceived(MapReward quest, int hcCost, int timeSkipped)
        {
            if (quest == null) 
            {
                return;
            }

            var trackingData = new TrackingData
            {
                TrackingName = "purchase_item",
                Attributes = new Dictionary<string, string>()
            };

            trackingData.Attributes.Add("item_id", quest.RewardDefinition.Id.ToString());
            trackingData.Attributes.Add("item_category", "quest_time_skip");
            trackingData.Attributes.Add("location", "quest_dialog");
            trackingData.Metrics = new Dictionary<string, float>();
            trackingData.Metrics.Add("quantity", timeSkipped);
            trackingData.Metrics.Add("gems_spent", hcCost);

            Send(trackingData);

            SendQuestEvent(quest, timeSkipped);
        }

        /// <summary>
        /// Calls TrackQuestEvent on a new QuestStartedTrackingEvent so this quests record has the
        /// same shape as the started one. The skipped time fills the quest_time slot, and the quest
        /// is marked as not parallel.
        /// </summary>
        private void SendQuestEvent(MapReward quest, int timeSkipped)
        {
            var firestoreEvent = new QuestStartedTrackingEvent();
            firestoreEvent.TrackQuestEvent(quest, false, "finished", timeSkipped);
        }
        #endregion
    }
}
