namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    /// <summary>
    /// The skin notification ids as plain numbers, for the skin cells: a newly unlocked skin and a
    /// discovered skin that can be unlocked. The same ids as NotificationEvents.
    /// </summary>
    public static class NotificationType
    {
        public const int NEW_SKIN = NotificationEvents.SkinUnlocked;

        public const int SKIN_UNLOCK = NotificationEvents.SkinDiscovered;
    }
}
