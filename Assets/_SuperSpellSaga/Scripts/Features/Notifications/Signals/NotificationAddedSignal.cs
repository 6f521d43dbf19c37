/*
 * Dispatched by AddNotification with the event id and definition id of a new notification.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Notifications.Signals
{
    public class NotificationAddedSignal : Signal<int, int>
    {
    }
}
