/*
 * Adds an AddListener extension to EventTrigger that wraps the listener in a new Entry for the
 * given trigger type and appends it.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Extensions
{
    public static class EventTriggerExtensions
    {
        public static void AddListener(this EventTrigger eventTrigger, EventTriggerType triggerType, UnityAction<BaseEventData> listener)
        {
            var entry = new EventTrigger.Entry();
            entry.eventID = triggerType;
            entry.callback.AddListener(listener);
            // Each call adds a separate entry, even when an entry for this trigger type already
            // exists.
            eventTrigger.triggers.Add(entry);
        }
    }
}
