using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Notifications
{
    /// <summary>
    /// Local push notifications: asking the player for permission, scheduling a notification of a
    /// type after a delay (seconds), removing scheduled ones and clearing the shown ones.
    /// </summary>
    public interface INotificationService : IService
    {
        void RegisterForPushNotifications();

        void SchedulePushNotification(string type, int delay, bool ignoreMinDelay = false);

        void Delete(string type);

        void ClearNotificationShade();
    }
}
