/*
 * Wraps a Spine spellbook with an Animator and reports animation milestones as events. Awake hooks
 * the animator state callbacks and then switches both the animator and the renderer off. Spawn
 * turns them back on, while Open and Hide only set the IsOpen bool and leave the state change to
 * the Animator's transitions. Entering "Closed Idle" raises OnSpawned, entering "Open Idle" raises
 * OnOpened, and leaving "Hide" raises OnHidden and switches everything off again.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers
{
    public class SpellbookAnimator : MonoBehaviour
    {
        private static class States
        {
            public static readonly int Spawn = Animator.StringToHash ("Spawn");
            public static readonly int Open = Animator.StringToHash ("Open");
            public static readonly int Hide = Animator.StringToHash ("Hide");

            public static readonly int ClosedIdle = Animator.StringToHash ("Closed Idle");
            public static readonly int OpenIdle = Animator.StringToHash ("Open Idle");
        }

        public event Action OnOpened;
        public event Action OnShake;
        public event Action OnSpawned;
        public event Action OnHidden;

        [SerializeField]
        private SkeletonGraphic renderer;

        [SerializeField]
        private Animator animator;

        private void Awake ()
        {
            animator.AddEventListener (EAnimatorStateEventTypes.StateEntered, States.ClosedIdle, OnSpawnAnimationFinished);
            animator.AddEventListener (EAnimatorStateEventTypes.StateEntered, States.OpenIdle, OnOpenAnimationFinished);
            animator.AddEventListener (EAnimatorStateEventTypes.StateLeft, States.Hide, OnHideAnimationFinished);

            StopAnimations ();
        }

        public void StopAnimations ()
        {
            animator.enabled = false;
            renderer.enabled = false;
        }

        /// <summary>
        /// IsOpen is set before Spawn plays, so passing true asks the book to open from the start
        /// without a later Open call.
        /// </summary>
        public void Spawn (bool openImmediately)
        {
            renderer.enabled = true;
            animator.enabled = true;

            animator.SetBool (Parameters.IsOpen, openImmediately);
            animator.Play (States.Spawn);
        }

        public void Open ()
        {
            animator.SetBool (Parameters.IsOpen, true);
        }

        public void Hide ()
        {
            animator.SetBool (Parameters.IsOpen, false);
        }

        private void OnSpawnAnimationFinished ()
        {
            OnSpawned.TryInvoke ();
        }

        private void OnOpenAnimationFinished ()
        {
            OnOpened.TryInvoke ();
        }

        /// <summary>
        /// Listeners hear OnHidden before the animator and renderer are disabled.
        /// </summary>
        private void OnHideAnimationFinished ()
        {
            OnHidden.TryInvoke ();

            StopAnimations ();
        }

        /// <summary>
        /// Forwards a shake moment to OnShake listeners; SpellbookRewardIntro answers it with its
        /// own Shake trigger.
        /// </summary>
        private void Event_Shake ()
        {
            OnShake.TryInvoke ();
        }


        private static class Parameters
        {
            public static readonly int IsOpen = Animator.StringToHash ("IsOpen");
        }
    }
}
