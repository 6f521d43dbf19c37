/*
 * Subscribes on enable through the Animator extensions, which add an AnimatorEventDispatcher when
 * missing, and unsubscribes on disable, so the listener is attached only while enabled.
 */
using UnityEngine;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Communication.Signals.impl;

namespace UnityUtilities.Animation.AnimationEvents.Handlers
{
    /// <summary>
    /// Raises EventSignal whenever the configured state of the animator raises the configured
    /// event, while this component is enabled.
    /// </summary>
    public class AnimationStateEventListener : MonoBehaviour
    {
        [SerializeField] private UnityEngine.Animator animator;
        /// <summary>
        /// Hashed with Animator.StringToHash and compared with the base layer's shortNameHash, so
        /// it must be the state's short name.
        /// </summary>
        [SerializeField] private string stateName;
        [SerializeField] private EAnimatorStateEventTypes eventType = EAnimatorStateEventTypes.StateEntered;

        public readonly Signal EventSignal = new Signal();

        private void OnEnable()
        {
            animator.AddEventListener(eventType, stateName, OnStateEvent);
        }

        private void OnDisable()
        {
            // Hashing here gives the same key the string overload used, so exactly that
            // subscription is removed.
            animator.RemoveEventListener(eventType, UnityEngine.Animator.StringToHash(stateName), OnStateEvent);
        }

        private void OnStateEvent()
        {
            EventSignal.Dispatch();
        }
    }
}
