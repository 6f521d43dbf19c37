/*
 * Schedules a reminder that a quest can be started. This happens only when a notification service
 * is registered, the player has no running quest and the current area still has an unfinished
 * quest. Each instance posts at most once every 180 seconds of real time.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Notifications;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Command
{
    public class AddPushNotification_QuestNotStarted : ICommand
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AddPushNotification_QuestNotStarted)); 
        
        /// <summary>
        /// Real-time stamp of the last post. Because it starts at 0, calls in the first 180 seconds
        /// are skipped: at 100 seconds, 100 - 0 &lt; 180.
        /// </summary>
        private float lastPost = 0;
        
        public void Execute()
        {
            var notifications = GlobalContext.GetService<INotificationService>();
            if (notifications == null)
            {
                LOGGER.LogWarning("No notification service available!");
                return;
            }

            if (UnityEngine.Time.realtimeSinceStartup - lastPost < 180)
            {
                return;
            }
            
            var profile = GlobalContext.GetModel<IGameState>().User;
            if (profile == null)
            {
                return;
            }

            if (profile.HasRunningQuest())
            {
                return;
            }

            if (!profile.HasUnfinishedQuestInCurrentArea())
            {
                return;
            }
            
            // The stamp moves only when a notification is actually scheduled, so calls rejected
            // above do not restart the window.
            lastPost = UnityEngine.Time.realtimeSinceStartup;
            notifications.SchedulePushNotification("QUEST_READY_TO_START", 900);
        }
    }
}
