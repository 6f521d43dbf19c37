namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    /// <summary>
    /// The spell notification ids as plain numbers, for the spell badges: the same ids as
    /// NotificationEvents.
    /// </summary>
    public static class ENotificationContext
    {
        public const int SpellNew = NotificationEvents.SpellUnlocked;

        public const int SpellUpgradeAvailable = NotificationEvents.SpellUpgrade;
    }
}
