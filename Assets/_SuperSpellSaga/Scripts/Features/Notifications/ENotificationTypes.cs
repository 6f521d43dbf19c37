namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    /// <summary>
    /// The KTplay notification ids under the names the social tab reads them by: the KTplay badge
    /// and the tab's grouped news. The values are the ids of NotificationEvents.
    /// </summary>
    public enum ENotificationTypes
    {
        KT_PLAY_NOTIFY = NotificationEvents.KTPlayActivity,
        GROUPED_NOTIFY = NotificationEvents.KTPlayActivity_Tab
    }
}
