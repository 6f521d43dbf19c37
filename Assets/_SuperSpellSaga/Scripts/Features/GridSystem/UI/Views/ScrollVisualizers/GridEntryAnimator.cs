/*
 * Drives a grid entry's Animator through hashed state and parameter IDs. Spawning and hiding
 * toggle IsVisible, selection and candidate state set bools and ints, and casting sets IsCasting,
 * then fires CastLockedIn after a delay that counts down only while the match is not paused.
 * StartCasting, Cast, InterruptCasting and TriggerInvalidInteraction each stop running coroutines,
 * so at most one lock-in countdown is active at a time. IsSpawned and IsMoving read the animator's
 * own bools back rather than keeping separate fields.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Animation.AnimationEvents;
using UnityUtilities.Extensions;
using Time = UnityEngine.Time;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public class GridEntryAnimator : MonoBehaviour
    {
        #region State

        /// <summary>
        /// Hashes of animator state names, computed once; Spawn hashes the name SpawnComplete.
        /// </summary>
        public static class States
        {
            public static readonly int Spawn = Animator.StringToHash("SpawnComplete");
            public static readonly int Destroy = Animator.StringToHash("Destroy");
            public static readonly int Cast = Animator.StringToHash("Cast");
            public static readonly int Hidden = Animator.StringToHash("Hidden");
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Hashes of animator parameter names; each must match a parameter in the controller, or
        /// Unity reports it as missing when it is set.
        /// </summary>
        public static class Parameters
        {
            public static readonly int IsVisible = Animator.StringToHash("IsVisible");
            public static readonly int SpawnSource = Animator.StringToHash("SpawnSource");
            public static readonly int Hide = Animator.StringToHash("Hide");
            public static readonly int Destroy = Animator.StringToHash("Destroy");
            public static readonly int Select = Animator.StringToHash("Select");
            public static readonly int IsSelected = Animator.StringToHash("IsSelected");
            public static readonly int IsSpecialSelection = Animator.StringToHash("IsSpecialSelection");
            public static readonly int IsMoving = Animator.StringToHash("IsMoving");
            public static readonly int CandidateState = Animator.StringToHash("CandidateState");
            public static readonly int IsCasting = Animator.StringToHash("IsCasting");
            public static readonly int Reset = Animator.StringToHash("Reset");
            public static readonly int IsInvalid = Animator.StringToHash("IsInvalid");
            public static readonly int CastConfirmed = Animator.StringToHash("CastConfirmed");
            public static readonly int CastLockedIn = Animator.StringToHash("CastLockedIn");
        }

        #endregion

        #region Inspector Variables

        [SerializeField]
        private Animator animator;

        #endregion

        #region BuildIn Methods

        private void Awake()
        {
            // Cached once in Awake; EventDispatcher stays null until Awake has run.
            EventDispatcher = animator.RequireComponent<AnimatorEventDispatcher>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// These read the animator's bools, so they reflect the last value set here, not whether an
        /// animation has finished.
        /// </summary>
        public bool IsSpawned { get { return animator.GetBool(Parameters.IsVisible); } }
        public bool IsMoving { get { return animator.GetBool(Parameters.IsMoving); } }

        public AnimatorEventDispatcher EventDispatcher { get; private set; }

        #endregion

        #region Public Methods

        public void Spawn(ESpawnSources spawnSource)
        {
            // The animator receives the enum's value as a byte widened to an int.
            animator.SetInteger(Parameters.SpawnSource, (byte)spawnSource);
            animator.SetBool(Parameters.IsVisible, true);
        }

        public void Hide()
        {
            // Hide and Destroy differ only in which trigger fires; both clear IsVisible, so
            // IsSpawned turns false at once.
            animator.SetTrigger(Parameters.Hide);
            animator.SetBool(Parameters.IsVisible, false);
        }

        public void Destroy()
        {
            animator.SetTrigger(Parameters.Destroy);
            animator.SetBool(Parameters.IsVisible, false);
        }

        public void SetSelected(bool isSelected, bool isSpecialSelection = false)
        {
            animator.SetBool(Parameters.IsSelected, isSelected);
            animator.SetBool(Parameters.IsSpecialSelection, isSpecialSelection);

            // Select fires only when selecting; deselecting just clears the bools without firing
            // the trigger.
            if (isSelected)
            {
                animator.SetTrigger(Parameters.Select);
            }
        }

        public void SetIsMoving(bool isMoving)
        {
            animator.SetBool(Parameters.IsMoving, isMoving);
        }

        public void SetCandidateState(ECandidateStates candidateState)
        {
            // Skipped while the object is inactive in the hierarchy, and a state sent then is not
            // applied later.
            if (gameObject.activeInHierarchy)
            {
                animator.SetInteger(Parameters.CandidateState, (int)candidateState);
            }
        }

        public void StartCasting(float lockInDelay)
        {
            animator.SetBool(Parameters.IsCasting, true);

            // Stops any earlier countdown before starting a new one, so restarting a cast restarts
            // the delay instead of running two timers.
            StopAllCoroutines();
            StartCoroutine(PerformCastLockIn(lockInDelay));
        }

        public void Cast()
        {
            // With a zero delay the countdown loop never runs, so CastLockedIn is triggered as
            // soon as the coroutine starts, before CastConfirmed below.
            StartCasting(0);
            animator.SetTrigger(Parameters.CastConfirmed);
        }

        public void InterruptCasting()
        {
            StopAllCoroutines();
            animator.SetBool(Parameters.IsCasting, false);
        }

        public void TriggerInvalidInteraction()
        {
            // Cancels any pending lock-in first, so CastLockedIn cannot fire after the
            // invalid-interaction trigger.
            InterruptCasting();
            animator.SetTrigger(Parameters.IsInvalid);

            animator.SetBool(Parameters.IsCasting, false);
        }

        public void Reset()
        {
            animator.SetTrigger(Parameters.Reset);

            // Reset causes a little transition time. We add an artificial update to ensure the correct state for rest
            // of the method
            animator.Update(10f);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Subtracts frame time only on frames when the match is not paused, so pauses lengthen the
        /// wait; a 0.5 s delay at 60 fps takes about 30 unpaused frames. The pause model is fetched
        /// again on each frame.
        /// </summary>
        private IEnumerator PerformCastLockIn(float delay)
        {
            var remainingDuration = delay;
            while (remainingDuration > 0)
            {
                var matchPauseModel = GlobalContext.GetModel<IMatchPauseModel>();
                if (!matchPauseModel.IsPaused)
                {
                    remainingDuration -= Time.deltaTime;
                }

                // Yielding null waits one frame, so the pause check and subtraction run once per
                // frame.
                yield return null;
            }

            animator.SetTrigger(Parameters.CastLockedIn);
        }

        #endregion
    }
}
