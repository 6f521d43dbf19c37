/*
 * Debug dialog whose public methods trigger notification actions through the registered
 * INotificationService and confirm them with a toast. Each Send method maps to one
 * NotificationStorage type constant and goes through SendNotification. That method schedules the
 * notification 30 seconds ahead and bypasses the service's minimum-delay check. ClearNotifications
 * and PromptForNotifications call the service directly. Every path logs a warning and does nothing
 * else when no INotificationService is registered.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Commands;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Notifications.Cheats
{
    public class PushNotificationTestDialog : ADialog
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(PushNotificationTestDialog));

        /// <summary>
        /// Uses QUEST_READY_TO_START, so the text shown comes from that type's localization key.
        /// </summary>
        public void SendQuestNotStartedNotification()
        {
            SendNotification(NotificationStorage.QUEST_READY_TO_START);
        }

        /// <summary>
        /// Uses QUEST_READY_TO_COLLECT rather than a "started" constant. Change the constant here
        /// if the shown message must differ.
        /// </summary>
        public void SendQuestStartedNotification()
        {
            SendNotification(NotificationStorage.QUEST_READY_TO_COLLECT);
        }

        public void SendDWCReadyNotification()
        {
            SendNotification(NotificationStorage.DWC_READY_TO_COLLECT);
        }

        public void SendSpellRequestNotification()
        {
            SendNotification(NotificationStorage.SPELL_REQUEST_READY_TO_START);
        }

        public void ClearNotifications()
        {
            SendNotification(NotificationStorage.QUEST_READY_TO_START);
            INotificationService notificationService = GlobalContext.GetService<INotificationService>();
            if (notificationService == null) {
                LOGGER.LogWarning("No notification service available!");
                return;
            }
            notificationService.ClearNotificationShade();
            GlobalContext.GetSignal<ShowToastSignal>().Dispatch(new ToastVO(new FixedLocalizedText("Cleared Notification")));
        }

        /// <summary>
        /// Only forwards to RegisterForPushNotifications. In UTNotificationService that call just
        /// stores a PlayerPrefs flag.
        /// </summary>
        public void PromptForNotifications()
        {
            INotificationService notificationService = GlobalContext.GetService<INotificationService>();
            if (notificationService == null) {
                LOGGER.LogWarning("No notification service available!");
                return;
            }
            notificationService.RegisterForPushNotifications();
        }

        /// <summary>
        /// Passes `true` for ignoreMinDelay so the 30-second delay is accepted even though it is
        /// below the service's minimum. The toast is shown whenever the service exists. This
        /// includes the case where the service itself declined to schedule because it was not yet
        /// initialized.
        /// </summary>
        private void SendNotification(string type)
        {
            INotificationService notificationService = GlobalContext.GetService<INotificationService>();
            if (notificationService == null) {
                LOGGER.LogWarning("No notification service available!");
                return;
            }
            notificationService.SchedulePushNotification(type, 30, true);
            GlobalContext.GetSignal<ShowToastSignal>().Dispatch(new ToastVO(new FixedLocalizedText("Posted Notification")));
        }
    }
}
