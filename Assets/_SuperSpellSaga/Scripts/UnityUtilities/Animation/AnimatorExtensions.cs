using System;
using UnityEngine;
using UnityUtilities.Animation.AnimationEvents;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;

namespace UnityUtilities.Animation
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// Calls the listener each time the state raises the event; the animator gets an
        /// AnimatorEventDispatcher if it has none.
        /// </summary>
        public static void AddEventListener(this Animator animator, EAnimatorStateEventTypes eventType, int stateHash, Action listener)
        {
            animator.RequireComponent<AnimatorEventDispatcher>().AddEventListener(eventType, stateHash, listener);
        }

        public static void AddEventListener(this Animator animator, EAnimatorStateEventTypes eventType, string stateName, Action listener)
        {
            animator.AddEventListener(eventType, Animator.StringToHash(stateName), listener);
        }

        public static void RemoveEventListener(this Animator animator, EAnimatorStateEventTypes eventType, int stateHash, Action listener)
        {
            var dispatcher = animator.GetComponent<AnimatorEventDispatcher>();
            if (dispatcher != null)
            {
                dispatcher.RemoveEventListener(eventType, stateHash, listener);
            }
        }

        /// <summary>
        /// Puts the layer back to the start of the given state.
        /// </summary>
        public static void ResetLayer(this Animator animator, int layer, int stateHash)
        {
            animator.Play(stateHash, layer, 0f);
        }

        /// <summary>
        /// Sets the bool only if the animator has a bool parameter of that name.
        /// </summary>
        public static void SetBoolSafe(this Animator animator, string name, bool value)
        {
            foreach (var parameter in animator.parameters)
            {
                if (parameter.type == AnimatorControllerParameterType.Bool && parameter.name == name)
                {
                    animator.SetBool(name, value);
                    return;
                }
            }
        }
    }
}
