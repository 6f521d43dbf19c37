/*
 * Fires OnTouchStartOutside on pointer down and OnTapOutside on pointer up whenever the event's
 * lastPress is neither this object nor one of its children. Both events are skipped while the
 * component is disabled, and their listeners are removed on destroy.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    public class QuickTouchOutside : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [FormerlySerializedAs("onTapOutside")] public UnityEvent OnTapOutside = new UnityEvent();
        public UnityEvent OnTouchStartOutside = new UnityEvent();

        protected void OnDestroy()
        {
            OnTapOutside.RemoveAllListeners();
            OnTouchStartOutside.RemoveAllListeners();
        }

        private bool IsOverMe(PointerEventData eventData)
        {
            // A null lastPress, or this object being inactive or disabled, counts as not over this
            // object, so the event is treated as outside.
            if (eventData.lastPress == null || !gameObject.activeInHierarchy || !isActiveAndEnabled)
            {
                return false;
            }

            // IsChildOf also returns true for the transform itself.
            return eventData.lastPress == gameObject || eventData.lastPress.transform.IsChildOf(transform);
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (!enabled || IsOverMe(eventData))
            {
                return;
            }

            OnTouchStartOutside.Invoke();
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            if (!enabled || IsOverMe(eventData))
            {
                return;
            }

            OnTapOutside.Invoke();
        }
    }
}
