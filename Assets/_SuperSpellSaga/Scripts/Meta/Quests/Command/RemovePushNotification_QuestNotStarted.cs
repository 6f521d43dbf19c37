/*
 * Removes the pending "ready to start" notification, which AddPushNotification_QuestNotStarted
 * schedules under the same key, however long the app was in the background. A missing notification
 * service only logs a warning.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Notifications;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Command
{
    public class RemovePushNotification_QuestNotStarted : ICommand<TimeSpan>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RemovePushNotification_QuestNotStarted));

        public void Execute(TimeSpan backgroundTime)
        {
            var notifications = GlobalContext.GetService<INotificationService>();
            if (notifications == null)
            {
                LOGGER.LogWarning("No notification service available!");
                return;
            }
            
            notifications.Delete("QUEST_READY_TO_START");
        }
    }
}
