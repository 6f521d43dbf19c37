using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Notifications;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Commands
{
    /// <summary>
    /// Schedules the reminder for when the player may start the next spell point request, i.e. when
    /// the request cooldown ends. The clan and spell of the started request are not needed, so the
    /// command may also run with nulls.
    /// </summary>
    public class AddPushNotification_SpellRequestAvailable : ICommand<Clan, SpellVO>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AddPushNotification_SpellRequestAvailable));

        public void Execute(Clan clan, SpellVO spell)
        {
            var notificationService = GlobalContext.GetService<INotificationService>();
            if (notificationService == null)
            {
                LOGGER.LogWarning("No notification service available!");
                return;
            }

            var user = GlobalContext.GetModel<IGameState>().User;
            if (user == null || !user.SpellSharingStorage.RequestCooldown.HasCooldown)
            {
                return;
            }

            notificationService.SchedulePushNotification(NotificationStorage.SPELL_REQUEST_READY_TO_START, (int)user.SpellSharingStorage.RequestCooldown.SecondsLeft);
        }
    }
}
