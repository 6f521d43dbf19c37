/*
 * Carries the per-call inputs for one notification: texts, type, accept callback, an optional
 * display time and opaque data passed through to the widget. IngameNotification.Setup uses the
 * type's config values in place of a null title, null button text or null display time.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications
{
    public class IngameNotificationContext
    {
        public Action<IngameNotification> Callback;
        public ILocalizedText Title;
        public ILocalizedText Message;
        public ILocalizedText Button;
        public ENotificationType NotificationType;
        /// <summary>
        /// Null means the type config's Lifetime is used in its place.
        /// </summary>
        public float? DisplayTime;
        public object[] Data;

        public IngameNotificationContext(ILocalizedText message, ILocalizedText title = null, ILocalizedText button = null, ENotificationType notificationType = ENotificationType.None, Action<IngameNotification> callback = null, float? displayTime = default, params object[] data)
        {
            this.Callback = callback;
            this.Title = title;
            this.Message = message;
            this.Button = button;
            this.NotificationType = notificationType;
            this.DisplayTime = displayTime;
            this.Data = data;
        }

        /// <summary>
        /// Shorter overload for plain messages with no title, button text or callback; trailing
        /// arguments still go into Data through params.
        /// </summary>
        public IngameNotificationContext(ILocalizedText message, ENotificationType notificationType = ENotificationType.None, float? displayTime = default, params object[] data)
        {
            this.Callback = default;
            this.Title = default;
            this.Button = default;
            this.NotificationType = notificationType;
            this.Message = message;
            this.DisplayTime = displayTime;
            this.Data = data;
        }
    }

}
