using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Notifications;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Meta.HeroKeys
{
    /// <summary>
    /// After the idle reward was collected, schedules the reminder for when the next one has built
    /// up, i.e. when the idle reward cooldown ends.
    /// </summary>
    public class AddPushNotification_IdleRewardCollectedCommand : ICommand<IShopPackage, Reward>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AddPushNotification_IdleRewardCollectedCommand));

        public void Execute(IShopPackage shopPackage, Reward reward)
        {
            var notificationService = GlobalContext.GetService<INotificationService>();
            if (notificationService == null)
            {
                LOGGER.LogWarning("No notification service available!");
                return;
            }

            var user = GlobalContext.GetModel<IGameState>().User;
            notificationService.SchedulePushNotification(NotificationStorage.IDLE_REWARD_READY_TO_COLLECT, (int)user.IdleRewardStorage.Cooldown.SecondsLeft);
        }
    }
}
