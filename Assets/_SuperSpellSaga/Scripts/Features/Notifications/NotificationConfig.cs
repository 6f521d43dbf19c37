/*
 * Sets up notifications: registers a new NotificationService, initializes it once the user's data
 * has loaded, and routes each rewards-received signal to UpdateNotificationsFromRewardCommand,
 * which feeds that same service.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Configs.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    public class NotificationConfig : IConfigEntry
    {
        public void Bind(IBinder binder)
        {
            var notificationService = new NotificationService();
            binder.BindService(notificationService);

            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(OnUserLoaded);
            
            binder.SignalBinder.BindCommand(GlobalContext.GetSignal<Meta.Quests.Signals.RewardsReceivedSignal>(), new UpdateNotificationsFromRewardCommand());
        }

        private void OnUserLoaded(User user)
        {
            // The service is initialized with a key built from a fixed prefix and the player's
            // tag, so each player tag gets its own key.
            GlobalContext.GetService<NotificationService>().Initialize("ssh-notifications-" + user.PlayerTag);
        }
    }
}
