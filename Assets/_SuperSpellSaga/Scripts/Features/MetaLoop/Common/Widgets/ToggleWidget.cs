/*
 * Two-state toggle that shows its state through animator bools and reports changes through a
 * serialized UnityEvent. SetState applies a value instantly without raising OnChanged. The
 * UserAction methods animate the change and raise the event only when the state actually differs.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class ToggleWidget : AWidget
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private ToggleEvent onChanged;

        public bool IsActivated { get; private set; }
        public ToggleEvent OnChanged => onChanged;

        public void SetState(bool isActivated)
        {
            IsActivated = isActivated;
            // Sets the animator's Instant flag, so a programmatic change is marked as immediate.
            SetIsActivated(isActivated, true);
        }

        private void UpdateState(bool isActivated)
        {
            if (isActivated != IsActivated)
            {
                IsActivated = isActivated;
                SetIsActivated(isActivated);
                onChanged.Invoke(isActivated);
            }
        }

        public void UserActionToggle()
        {
            UpdateState(!IsActivated);
        }

        public void UserActionActivate()
        {
            UpdateState(true);
        }

        public void UserActionDeactivate()
        {
            UpdateState(false);
        }

        private void SetIsActivated(bool isActivated, bool instant = false)
        {
            // Both parameters are written on every call, so an Instant flag left by SetState does
            // not carry over into a user-driven change.
            animator.SetBool("Instant", instant);
            animator.SetBool("IsActivated", isActivated);
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}
