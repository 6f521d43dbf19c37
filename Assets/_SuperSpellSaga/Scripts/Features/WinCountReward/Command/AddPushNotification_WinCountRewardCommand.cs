/*
 * Schedules the "DWC_AVAILABLE" push notification to fire when the user's win-count reward timer
 * reaches 24 hours. If no INotificationService is registered, it logs a warning and returns
 * without scheduling anything.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.WinCountReward.Command {
    using Features.LocalPlayer.Models;
    using GameUtilities.Communication.Commands.api;
    using GameUtilities.Communication.Registries.impl;
    using Meta.Rewards;
    using Assets._SuperSpellSaga.Scripts.Notifications;

    public class AddPushNotification_WinCountRewardCommand : ICommand<Reward> {
        private static readonly Galbezo.Scripts.Logger.IGalbezoLogger LOGGER = Galbezo.Scripts.Logger.LogManager.GetLogger(typeof(AddPushNotification_WinCountRewardCommand));

        public void Execute(Reward reward) {
            var notificationService = GlobalContext.GetService<INotificationService>();
            if(notificationService == null) {
                LOGGER.LogWarning("No notification service available!");
                return;
            }

            var userProfile = GlobalContext.GetModel<IGameState>().User;
            // 24*60*60 is 86400; if WinCountRewardTimePassed holds 3600, the notification is
            // scheduled with a delay of 82800.
            var timeRemaining = 24*60*60 - userProfile.WinCountRewardTimePassed.Value;
            notificationService.SchedulePushNotification("DWC_AVAILABLE", timeRemaining, false);
        }
    }
}
