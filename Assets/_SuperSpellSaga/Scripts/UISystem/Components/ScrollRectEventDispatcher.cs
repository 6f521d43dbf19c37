/*
 * Re-raises the start and end of a drag on this object as the OnDragBegin and OnDragEnd
 * UnityEvents, so listeners can be wired in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    public class ScrollRectEventDispatcher : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public UnityEvent OnDragBegin = new UnityEvent();
        public UnityEvent OnDragEnd = new UnityEvent();

        public void OnBeginDrag(PointerEventData eventData)
        {
            OnDragBegin.Invoke();
        }

        /// <summary>
        /// Empty but needed: the event system sends begin and end drag only to the object it picks
        /// as the IDragHandler.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnDragEnd.Invoke();
        }
    }
}
