using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Notifications;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Meta.HeroKeys
{
    /// <summary>
    /// After free hero keys were collected, schedules the reminder for when the next free keys are
    /// ready, i.e. when the hero key package cooldown ends.
    /// </summary>
    public class AddPushNotification_HeroKeysReadyToCollect : ICommand<string, Reward>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AddPushNotification_HeroKeysReadyToCollect));

        public void Execute(string source, Reward reward)
        {
            var notificationService = GlobalContext.GetService<INotificationService>();
            if (notificationService == null)
            {
                LOGGER.LogWarning("No notification service available!");
                return;
            }

            var user = GlobalContext.GetModel<IGameState>().User;
            notificationService.SchedulePushNotification(NotificationStorage.HERO_KEYS_READY_TO_COLLECT, (int)user.HeroKeyPackageCooldown.SecondsLeft);
        }
    }
}
