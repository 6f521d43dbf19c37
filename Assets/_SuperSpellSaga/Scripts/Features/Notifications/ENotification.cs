namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    /// <summary>
    /// The KTplay notification ids under the names the KTplay service sets them by. The values are
    /// the ids of NotificationEvents: general activity is the KTplay badge, a friend request also
    /// marks the social tab.
    /// </summary>
    public enum ENotification
    {
        GeneralActivity = NotificationEvents.KTPlayActivity,
        FriendRequest = NotificationEvents.KTPlayActivity_Tab
    }
}
