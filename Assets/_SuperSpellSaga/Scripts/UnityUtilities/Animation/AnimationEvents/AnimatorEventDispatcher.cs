using System;
using System.Collections.Generic;
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using UnityEngine;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Communication.Signals.impl;

namespace UnityUtilities.Animation.AnimationEvents
{
    /// <summary>
    /// Watches the current state of the base layer of the animator on its game object and raises
    /// the state events when it changes: first the events of the state left, then those of the
    /// state entered. The events go to StateUpdatedSignal, to the listeners added for a state and
    /// to the IAnimationStateEventListener components of the game object.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class AnimatorEventDispatcher : MonoBehaviour
    {
        private const int BASE_LAYER = 0;

        public readonly Signal<EAnimatorStateEventTypes, int> StateUpdatedSignal = new Signal<EAnimatorStateEventTypes, int>();

        /// <summary>
        /// The short name hash of the current state; 0 before the first state was seen.
        /// </summary>
        public int CurrentAnimatorStateHash { get; private set; }

        private readonly Dictionary<EAnimatorStateEventTypes, Dictionary<int, Action>> listeners = new Dictionary<EAnimatorStateEventTypes, Dictionary<int, Action>>();
        private readonly List<IAnimationStateEventListener> stateEventListeners = new List<IAnimationStateEventListener>();
        private Animator animator;

        public void AddEventListener(EAnimatorStateEventTypes eventType, int stateHash, Action listener)
        {
            Dictionary<int, Action> stateListeners;
            if (!listeners.TryGetValue(eventType, out stateListeners))
            {
                stateListeners = new Dictionary<int, Action>();
                listeners.Add(eventType, stateListeners);
            }

            Action current;
            stateListeners.TryGetValue(stateHash, out current);
            stateListeners[stateHash] = current + listener;
        }

        public void RemoveEventListener(EAnimatorStateEventTypes eventType, int stateHash, Action listener)
        {
            Dictionary<int, Action> stateListeners;
            Action current;
            if (listeners.TryGetValue(eventType, out stateListeners) && stateListeners.TryGetValue(stateHash, out current))
            {
                stateListeners[stateHash] = current - listener;
            }
        }

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void Update()
        {
            if (animator == null || !animator.isInitialized)
            {
                return;
            }

            var stateHash = animator.GetCurrentAnimatorStateInfo(BASE_LAYER).shortNameHash;
            if (stateHash == CurrentAnimatorStateHash)
            {
                return;
            }

            var leftStateHash = CurrentAnimatorStateHash;
            CurrentAnimatorStateHash = stateHash;

            if (leftStateHash != 0)
            {
                Raise(EAnimatorStateEventTypes.StateLeft, leftStateHash);
                Raise(EAnimatorStateEventTypes.OnAnimatorStateExit, leftStateHash);
            }
            Raise(EAnimatorStateEventTypes.StateEntered, stateHash);
            Raise(EAnimatorStateEventTypes.Started, stateHash);
        }

        private void Raise(EAnimatorStateEventTypes eventType, int stateHash)
        {
            StateUpdatedSignal.Dispatch(eventType, stateHash);

            Dictionary<int, Action> stateListeners;
            Action listener;
            if (listeners.TryGetValue(eventType, out stateListeners) && stateListeners.TryGetValue(stateHash, out listener) && listener != null)
            {
                listener();
            }

            GetComponents(stateEventListeners);
            foreach (var stateEventListener in stateEventListeners)
            {
                stateEventListener.OnStateEventOccured(eventType, stateHash);
            }
            stateEventListeners.Clear();
        }
    }
}
