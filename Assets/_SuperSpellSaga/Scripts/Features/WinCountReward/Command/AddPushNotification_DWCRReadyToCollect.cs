namespace Assets._SuperSpellSaga.Scripts.Features.WinCountReward.Command {
    using Features.LocalPlayer.Models;
    using Features.MetaLoop.WinCountReward;
    using GameUtilities.Communication.Commands.api;
    using GameUtilities.Communication.Registries.impl;
    using Assets._SuperSpellSaga.Scripts.Notifications;

    /// <summary>
    /// When the daily win-count reward already has its wins but still waits for its cooldown,
    /// schedules the reminder for the moment the cooldown ends and the reward can be collected.
    /// </summary>
    public class AddPushNotification_DWCRReadyToCollect : ICommand {
        private static readonly Galbezo.Scripts.Logger.IGalbezoLogger LOGGER = Galbezo.Scripts.Logger.LogManager.GetLogger(typeof(AddPushNotification_DWCRReadyToCollect));

        public void Execute() {
            var notificationService = GlobalContext.GetService<INotificationService>();
            if(notificationService == null) {
                LOGGER.LogWarning("No notification service available!");
                return;
            }

            var userProfile = GlobalContext.GetModel<IGameState>().User;
            if(userProfile == null) {
                return;
            }

            int timePassed = userProfile.WinCountRewardTimePassed.Value;
            int winCount = userProfile.WinCountRewardVictoryCount.Value;
            if(WinCountRewardHelper.GetState(timePassed, winCount) != EWinCountRewardStates.Cooldown
               || winCount < WinCountRewardHelper.RequiredWinCount) {
                return;
            }

            notificationService.SchedulePushNotification(NotificationStorage.DWC_READY_TO_COLLECT, WinCountRewardHelper.CooldownDuration - timePassed);
        }
    }
}
