namespace Assets._SuperSpellSaga.Scripts.Features.WinCountReward.Command {
    using System;
    using GameUtilities.Communication.Commands.api;
    using GameUtilities.Communication.Registries.impl;
    using Assets._SuperSpellSaga.Scripts.Notifications;

    /// <summary>
    /// Back in the game the reminder is no longer needed; the time spent in background is ignored.
    /// </summary>
    public class RemovePushNotification_DWCRReadyToCollect : ICommand<TimeSpan> {
        private static readonly Galbezo.Scripts.Logger.IGalbezoLogger LOGGER = Galbezo.Scripts.Logger.LogManager.GetLogger(typeof(RemovePushNotification_DWCRReadyToCollect));

        public void Execute(TimeSpan backgroundTime) {
            var notificationService = GlobalContext.GetService<INotificationService>();
            if(notificationService == null) {
                LOGGER.LogWarning("No notification service available!");
                return;
            }

            notificationService.Delete(NotificationStorage.DWC_READY_TO_COLLECT);
        }
    }
}
