/*
 * Base renderer that finishes at once: Open and Close raise OnOpened and OnClosed synchronously.
 * Subclasses override them to animate, then call FinishOpen or FinishClose when done.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public class DialogRenderer : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onOpened = new UnityEvent();

        [SerializeField]
        private UnityEvent onClosed = new UnityEvent();

        public UnityEvent OnOpened => onOpened;

        public UnityEvent OnClosed => onClosed;

        public virtual void Open()
        {
            FinishOpen();
        }

        public virtual void Close()
        {
            FinishClose();
        }

        protected void FinishOpen()
        {
            onOpened.Invoke();
        }

        protected void FinishClose()
        {
            onClosed.Invoke();
        }

        /// <summary>
        /// RemoveAllListeners drops only listeners added from code; listeners set up in the
        /// inspector stay.
        /// </summary>
        private void OnDestroy()
        {
            onOpened.RemoveAllListeners();
            onClosed.RemoveAllListeners();
        }
    }
}
