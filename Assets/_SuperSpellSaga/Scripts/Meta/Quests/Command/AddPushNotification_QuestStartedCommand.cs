/*
 * Schedules the "ready to collect" notification for a quest, passing the quest's remaining
 * TimeLeft as the delay. If no notification service is registered, it only logs a warning.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Notifications;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Command
{
    public class AddPushNotification_QuestStartedCommand : ICommand<MapReward, bool>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AddPushNotification_QuestStartedCommand));
        
        public void Execute(MapReward quest, bool isParallelQuest)
        {
            var notifications = GlobalContext.GetService<INotificationService>();
            if (notifications == null)
            {
                LOGGER.LogWarning("No notification service available!");
                return;
            }

            notifications.SchedulePushNotification("QUEST_READY_TO_COLLECT", quest.TimeLeft);
        }
    }
}
