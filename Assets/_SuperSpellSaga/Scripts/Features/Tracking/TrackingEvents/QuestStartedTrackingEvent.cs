/*
 * Tracks the start of a quest and builds the shared quests record. OnEventReceived first sends
 * QuestStarted. It then sends a purchase_item record when the quest was started as a parallel
 * quest, and finally a quests record with action started through TrackQuestEvent. TrackQuestEvent
 * is public, so other events, such as premium collection, send the same record with their own
 * action and time.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Services;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class QuestStartedTrackingEvent : ABaseTrackingEvent<MapReward, bool>
    {
        #region Protected methods

        public override void OnEventReceived(MapReward quest, bool isParallelQuest)
        {
            var trackingData = new TrackingData();
            trackingData.TrackingName = "QuestStarted";
            trackingData.Attributes = new Dictionary<string, string>();
            trackingData.Attributes.Add("quest_id", quest.RewardDefinition.Id.ToString());

            Send(trackingData);

            if (isParallelQuest)
            {
                var trackingData2 = new TrackingData
                {
                    TrackingName = "purchase_item",
                    Attributes = new Dictionary<string, string>()
                };

                trackingData2.Attributes.Add("item_id", quest.RewardDefinition.Id.ToString());
                trackingData2.Attributes.Add("item_category", "quest_parallel_start");
                trackingData2.Attributes.Add("location", "quest_dialog");
                trackingData2.Metrics = new Dictionary<string, float>();
                trackingData2.Metrics.Add("quantity", 1);
                // gems_spent is the quest's parallel start price converted to int before it is
                // stored as a metric.
                trackingData2.Metrics.Add("gems_spent", (int)quest.RewardDefinition.QuestDetails.StartParalellPrice);

                Send(trackingData2);
            }

            TrackQuestEvent(quest, isParallelQuest, "started", quest.TimeLeft);
        }

        public void TrackQuestEvent(MapReward quest, bool isParallelQuest, string action, int timeLeft)
        {
            // A quest with no positive duration, such as a DurationInSeconds of 0, produces no
            // quests record, and a null quest returns here as well.
            if (quest == null || quest.RewardDefinition.DurationInSeconds <= 0)
            {
                return;
            }

            var user = GlobalContext.GetModel<IGameState>().User;

            var trackingData = new TrackingData();
            trackingData.TrackingName = "quests";
            trackingData.Attributes.Add("action", action);
            trackingData.Attributes.Add("quest_id", quest.RewardDefinition.Id.ToString());
            trackingData.ObjectAttributes.Add("additional_quest", isParallelQuest);
            trackingData.Metrics.Add("quest_length", quest.RewardDefinition.DurationInSeconds);
            trackingData.Metrics.Add("quest_time", timeLeft);
            trackingData.Attributes.Add("quest_location_area", quest.AreaDefinition.Id.ToString());

            trackingData.Attributes.Add("player_current_area", user.AreaDefinitionId.Value.ToString());

            // main_hero is added only once the quest has left the NotStarted state, and it is read
            // from slot 0 of AssignedHeroes.
            if (quest.GetState() != MapReward.ERewardStates.NotStarted)
            {
                trackingData.Attributes.Add("main_hero", quest.AssignedHeroes[0].Definition.Id.ToString());
            }

            var supportHeroes = new List<string>();
            // Slots from index 1 onward hold support heroes and empty slots are skipped. For
            // example, heroes [A, null, C] give a support_heroes list holding only C's definition
            // id.
            for (int i = 1; i < quest.AssignedHeroes.Count; i++)
            {
                if (quest.AssignedHeroes[i] != null)
                {
                    supportHeroes.Add(quest.AssignedHeroes[i].Definition.Id.ToString());
                }
            }

            trackingData.ObjectAttributes.Add("support_heroes", supportHeroes);

            // quest_bonus is computed by MapRewardService.GetQuestSupportBonus for this quest.
            trackingData.Metrics.Add("quest_bonus", GlobalContext.GetService<MapRewardService>().GetQuestSupportBonus(quest));

            Send(trackingData);
        }
        #endregion
    }
}
