/*
 * Notification kinds, with None as the default zero value.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications
{
    public enum ENotificationType
    {
        None,

        Message,

        Achievement,

        Challenge
    }
}
