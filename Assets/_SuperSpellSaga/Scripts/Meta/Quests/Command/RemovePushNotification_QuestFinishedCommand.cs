/*
 * After a map-slot collection, removes the pending "ready to collect" notification. This happens
 * only when the received reward came from a quest condition and the result names a map reward.
 * Other collections return before the notification service is looked up. A missing service only
 * logs a warning.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Quests.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Notifications;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Command
{
    public class RemovePushNotification_QuestFinishedCommand : ICommand<MapSlotCollectionResult>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RemovePushNotification_QuestFinishedCommand));

        public void Execute(MapSlotCollectionResult result)
        {
            if(result.ReceivedReward == null || result.ReceivedReward.ConditionType != EConditionType.QUEST)
            {
                return;
            }
            
            if(result.MapReward == null)
            {
                return;
            }
            
            var notifications = GlobalContext.GetService<INotificationService>();
            if (notifications == null)
            {
                LOGGER.LogWarning("No notification service available!");
                return;
            }

            notifications.Delete("QUEST_READY_TO_COLLECT");
        }
    }
}
