/*
 * Exposes each ADialog lifecycle hook as an inspector UnityEvent. Every override calls the base
 * hook first and then invokes its event. For example, openEvent fires after OnOpenAction, and
 * closeEvent fires after the dialog has already gone to the background and become invisible.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public class ADialogWithEvents : ADialog
    {
        [SerializeField]
        private UnityEvent openEvent;

        [SerializeField]
        private UnityEvent closeEvent;

        [SerializeField]
        private UnityEvent becomeForegroundEvent;

        [SerializeField]
        private UnityEvent becomeBackgroundEvent;

        [SerializeField]
        private UnityEvent becomeVisibleEvent;

        [SerializeField]
        private UnityEvent becomeInvisibleEvent;

        /// <summary>
        /// The getters return the serialized events, so code can add runtime listeners alongside
        /// those set in the inspector.
        /// </summary>
        public UnityEvent OpenEvent => openEvent;

        public UnityEvent CloseEvent => closeEvent;

        public UnityEvent BecomeForegroundEvent => becomeForegroundEvent;

        public UnityEvent BecomeBackgroundEvent => becomeBackgroundEvent;

        public UnityEvent BecomeVisibleEvent => becomeVisibleEvent;

        public UnityEvent BecomeInvisibleEvent => becomeInvisibleEvent;

        protected override void OnOpen()
        {
            base.OnOpen();
            openEvent.Invoke();
        }

        protected override void OnClose()
        {
            base.OnClose();
            closeEvent.Invoke();
        }

        /// <summary>
        /// The base call subscribes the back button first, so becomeVisibleEvent listeners run with
        /// it already active.
        /// </summary>
        protected override void OnBecomeVisible()
        {
            base.OnBecomeVisible();
            becomeVisibleEvent.Invoke();
        }

        protected override void OnBecomeInvisible()
        {
            base.OnBecomeInvisible();
            becomeInvisibleEvent.Invoke();
        }

        protected override void OnBecomeForeground()
        {
            base.OnBecomeForeground();
            becomeForegroundEvent.Invoke();
        }

        protected override void OnBecomeBackground()
        {
            base.OnBecomeBackground();
            becomeBackgroundEvent.Invoke();
        }
    }
}
