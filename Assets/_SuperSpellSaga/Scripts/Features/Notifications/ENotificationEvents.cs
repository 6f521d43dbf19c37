namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    /// <summary>
    /// The spell notification ids under the names the spell tree reads them by: a newly unlocked
    /// spell and an upgrade that became available. The values are the ids of NotificationEvents.
    /// </summary>
    public enum ENotificationEvents
    {
        NewSpell = NotificationEvents.SpellUnlocked,
        Unlocked = NotificationEvents.SpellUpgrade
    }
}
