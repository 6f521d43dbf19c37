/*
 * Drives the dialog animation through one Animator bool named in the inspector. It reports
 * finished only when the clips raise the Event_OnDialogOpened and Event_OnDialogClosed animation
 * events.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public class AnimationEventDialogRenderer : DialogRenderer
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private string visibilityBoolParameter;

        public override void Open()
        {
            SetVisible(true);
        }

        public override void Close()
        {
            SetVisible(false);
        }

        /// <summary>
        /// Called by name from an animation event; until that event is raised, OnOpened and
        /// OnClosed don't fire.
        /// </summary>
        private void Event_OnDialogOpened()
        {
            FinishOpen();
        }

        private void Event_OnDialogClosed()
        {
            FinishClose();
        }

        private void SetVisible(bool isVisible)
        {
            animator.SetBool(visibilityBoolParameter, isVisible);
        }
    }
}
