/*
 * Works like the animated tab button and also exposes a notification badge controller, assigned in
 * the inspector, for other code to drive.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
    public class BadgeTabBarButton : AnimatedTabBarButton
    {
        [SerializeField]
        private NotificationBadgeController notificationBadgeController = null;

        public NotificationBadgeController BadgeController => notificationBadgeController;
    }
}
