/*
 * Turns pointer click, down and up events on a UI element into optional Action callbacks and
 * tracks whether the pointer is currently held.
 */
using System;
using _SuperSpellSaga.Scripts.Helpers.Extensions;
using UnityEngine.EventSystems;

namespace _SuperSpellSaga.Scripts.Game.UI
{
    public class ClickablePanel : UIBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public Action OnClickedEvent;
        public Action OnPointerDownEvent;
        public Action OnPointerUpEvent;
        /// <summary>
        /// Starts false from Awake, is set on pointer down and is cleared on pointer up.
        /// </summary>
        public bool IsPointerDown { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            IsPointerDown = false;
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            // TryInvoke skips the call when no handler is assigned.
            OnClickedEvent.TryInvoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsPointerDown = true;
            OnPointerDownEvent.TryInvoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsPointerDown = false;
            OnPointerUpEvent.TryInvoke();
        }
    }
}
