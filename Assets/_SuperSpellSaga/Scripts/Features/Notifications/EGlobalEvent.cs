namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    /// <summary>
    /// The skin notification ids under the names the skin dialog removes them by: a skin that is
    /// owned and a skin that can now be unlocked. The values are the ids of NotificationEvents.
    /// </summary>
    public enum EGlobalEvent
    {
        SKIN_BOUGHT = NotificationEvents.SkinUnlocked,
        SKIN_UNLOCKED = NotificationEvents.SkinDiscovered
    }
}
