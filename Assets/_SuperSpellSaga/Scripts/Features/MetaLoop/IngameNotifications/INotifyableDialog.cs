/*
 * A dialog deciding whether notifications of a given type are allowed.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications
{
    public interface INotifyableDialog
    {
        bool NotificationAllowed(ENotificationType type);
    }
}
