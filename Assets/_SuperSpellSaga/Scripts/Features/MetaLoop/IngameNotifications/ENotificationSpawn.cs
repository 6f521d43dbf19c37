/*
 * Where a notification is placed: First or Last.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications
{
    public enum ENotificationSpawn
    {
        First,

        Last
    }
}
