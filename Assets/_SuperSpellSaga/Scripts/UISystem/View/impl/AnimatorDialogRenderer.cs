/*
 * Opens and closes a dialog by toggling the Animator bool IsOpen. Completion is reported when the
 * inspector-named open or closed state starts, through the animation state event listener.
 */
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public class AnimatorDialogRenderer : DialogRenderer, IAnimationStateEventListener
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private string openState = "Open";

        [SerializeField]
        private string closedState = "Closed";

        private int closedStateHash;

        private int openStateHash;

        /// <summary>
        /// Names are hashed once in Awake so event hashes can be compared directly; changing the
        /// name fields later has no effect.
        /// </summary>
        private void Awake()
        {
            closedStateHash = Animator.StringToHash(closedState);
            openStateHash = Animator.StringToHash(openState);
        }

        public override void Open()
        {
            SetIsOpen(true);
        }

        public override void Close()
        {
            SetIsOpen(false);
        }

        /// <summary>
        /// Events other than Started, and states other than the open and closed ones, are ignored.
        /// </summary>
        void IAnimationStateEventListener.OnStateEventOccured(EAnimatorStateEventTypes stateEventTypes, int stateShortNameHash)
        {
            if (stateEventTypes != EAnimatorStateEventTypes.Started)
            {
                return;
            }
            if (stateShortNameHash == openStateHash)
            {
                FinishOpen();
            }
            else if (stateShortNameHash == closedStateHash)
            {
                FinishClose();
            }
        }

        /// <summary>
        /// Steps the animator at once instead of waiting for its next regular update, so the
        /// transition triggered by the new bool is evaluated within this call.
        /// </summary>
        private void SetIsOpen(bool isOpen)
        {
            animator.SetBool("IsOpen", isOpen);
            animator.Update(Mathf.Epsilon);
            animator.Update(0f);
            animator.Update(Mathf.Epsilon);
        }
    }
}
