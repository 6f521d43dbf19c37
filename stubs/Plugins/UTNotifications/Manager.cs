// Stand-in for UTNotifications: local notifications of the device; keeps the scheduled ones, shows nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UTNotifications
{
    public class Manager
    {
        private static Manager instance;

        private readonly Dictionary<int, ScheduledNotification> scheduled = new Dictionary<int, ScheduledNotification>();

        public static Manager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Manager();
                }
                return instance;
            }
        }

        public event Action OnInitialized;

        public bool Initialized { get; private set; }

        /// <summary>The notifications waiting to be shown, by id.</summary>
        public IEnumerable<ScheduledNotification> ScheduledNotifications
        {
            get { return scheduled.Values; }
        }

        /// <summary>Initializes at once and raises OnInitialized.</summary>
        public bool Initialize(bool willHandleReceivedNotifications = false, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            Action handler = OnInitialized;
            if (handler != null)
            {
                handler();
            }
            return true;
        }

        public bool NotificationsAllowed()
        {
            // This is always true here. UTNotifications reports whether the user has allowed
            // notifications on the device.
            return true;
        }

        public bool NotificationsEnabled()
        {
            return Initialized;
        }

        /// <summary>No push service is reachable from the stand-in.</summary>
        public bool PushNotificationsEnabled()
        {
            return false;
        }

        /// <summary>Schedules a notification; one with the same id replaces the earlier one.</summary>
        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1, ICollection buttons = null)
        {
            if (!Initialized)
            {
                return;
            }
            // The profile, badge number and buttons are dropped, and startId and incrementalId
            // from Initialize never apply. Nothing is shown when the trigger time passes, and the
            // entry stays listed until CancelAllNotifications runs. UTNotifications shows it on
            // the device.
            scheduled[id] = new ScheduledNotification(DateTime.UtcNow.AddSeconds(triggerInSeconds), title, text, id, userData);
        }

        /// <summary>Removes shown notifications; none are shown by the stand-in.</summary>
        public void HideAllNotifications()
        {
        }

        public void CancelAllNotifications()
        {
            scheduled.Clear();
        }

        public class ScheduledNotification
        {
            internal ScheduledNotification(DateTime triggerTimeUtc, string title, string text, int id, IDictionary<string, string> userData)
            {
                TriggerTimeUtc = triggerTimeUtc;
                Title = title;
                Text = text;
                Id = id;
                UserData = userData;
            }

            public DateTime TriggerTimeUtc { get; private set; }
            public string Title { get; private set; }
            public string Text { get; private set; }
            public int Id { get; private set; }
            public IDictionary<string, string> UserData { get; private set; }
        }
    }
}
