namespace Assets._SuperSpellSaga.Scripts.Features.Notifications.Enums
{
    /// <summary>
    /// The notification ids under the names the hero tab counts its badges by: the hero events for
    /// its exclamation badge, the upgrade events for its star badge. The values are the ids of
    /// NotificationEvents; names for the same id count a notification once.
    /// </summary>
    public enum EventType
    {
        GAME_ADD_HEROES = NotificationEvents.HeroUnlocked,
        GAME_SET_PROPERTY_HEROES_LOCKED = NotificationEvents.HeroUnlocked,
        GAME_SET_PROPERTY_HEROES = NotificationEvents.HeroUnlocked,
        BOOSTER_UPGRADE_NOTIFICATION = NotificationEvents.SpellUpgrade,
        ABILITY_UPGRADE_NOTIFICATION = NotificationEvents.SpellUpgrade
    }
}
