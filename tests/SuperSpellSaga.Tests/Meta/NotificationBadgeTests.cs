using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// Badges kept by the notification service under the ids one part sets and another reads.
    /// </summary>
    [Collection("GlobalContext")]
    public class NotificationBadgeTests
    {
        [Fact]
        public void KTplayActivityMarksTheSocialTabUntilTheTabIsOpened()
        {
            var service = new NotificationService();
            service.AddNotification((int)ENotification.GeneralActivity, 0);
            service.AddNotification((int)ENotification.FriendRequest, 0);

            Assert.Equal(1, service.GetNotificationCountOfEvent((int)ENotificationTypes.GROUPED_NOTIFY));

            // Focusing the social tab clears its grouped news; the KTplay badge stays.
            service.RemoveNotificationsOfEvent((int)ENotificationTypes.GROUPED_NOTIFY);

            Assert.Equal(0, service.GetNotificationCountOfEvent((int)ENotificationTypes.GROUPED_NOTIFY));
            Assert.Equal(1, service.GetNotificationCountOfEvent((int)ENotificationTypes.KT_PLAY_NOTIFY));
        }
    }
}
