/*
 * Dispatched once for each removed notification, with its event id and definition id.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Notifications.Signals
{
    public class NotificationRemovedSignal : Signal<int, int>
    {
        
    }
}
