/*
 * Runs a visual effect on a GameObject and, once stopped, either returns that object to PrefabPool
 * or destroys it. StartEffect marks the effect running and calls the OnStart hook. StopEffect
 * calls the OnStop hook, then either waits stopDelay seconds in a coroutine or finishes at once.
 * Finishing fires the onPrepareStop listeners a single time, clears them, and pools or destroys
 * the object. Before the pool stores the object, BeforePool clears trails and particles and
 * rebinds animators so that a reused instance starts clean. IsDestroyed is set in OnDestroy and
 * stops the stop path from touching an object that is being destroyed.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.VisualEffects {
    using Assets.GameToolBox.GameUtilities.Pooling.api;
    using Assets.GameToolBox.GameUtilities.Pooling.impl;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;

    [DisallowMultipleComponent]
    public class VisualEffect : MonoBehaviour, IPoolable {
        #region Editor fields

        /// <summary>
        /// Seconds to wait between StopEffect and pooling or destroying; zero or a negative value
        /// finishes at once.
        /// </summary>
        [SerializeField]
        private float stopDelay;

        /// <summary>
        /// PoolOrDestroy invokes these listeners once and then removes them all, so a pooled
        /// instance is reused with no listeners left from its previous run.
        /// </summary>
        [SerializeField]
        private UnityEvent onPrepareStop = new UnityEvent();

        /// <summary>
        /// True sends the finished GameObject to PrefabPool; false destroys it.
        /// </summary>
        [SerializeField]
        private bool isPoolable = true;

        #endregion


        #region Protected fields

        /// <summary>
        /// Set by OnDestroy; a subclass that overrides OnDestroy has to call the base method, or
        /// StopEffect may still try to pool or destroy the object.
        /// </summary>
        protected bool IsDestroyed;

        #endregion


        #region Properties

        public UnityEvent OnPrepareStop {
            get { return this.onPrepareStop; }
        }

        public bool IsRunning { get; private set; }

        public bool IsPoolable {
            get { return this.isPoolable; }
        }

        #endregion


        #region Public methods

        /// <summary>
        /// OnStart runs on every call, even when the effect is already running. A one-shot call
        /// stops straight away, so with a stopDelay of 2 the effect stays visible for 2 seconds and
        /// then finishes.
        /// </summary>
        public void StartEffect(bool oneShot) {
            this.IsRunning = true;
            this.OnStart();

            if (oneShot) {
                this.StopEffect();
            }
        }

        /// <summary>
        /// IsRunning stays true until PoolOrDestroy runs, so a second call during the delay runs
        /// OnStop again and restarts the wait.
        /// </summary>
        public void StopEffect() {
            if (this.IsRunning) {
                this.OnStop();
                if (!this.IsDestroyed) {
                    // A coroutine needs an active and enabled component, so an inactive effect
                    // skips the delay and finishes immediately.
                    if (this.stopDelay > 0 && this.isActiveAndEnabled) {
                        // Cancels any PerformStop that is already waiting, so only one delayed
                        // finish is pending at a time.
                        this.StopAllCoroutines();
                        StartCoroutine(this.PerformStop());
                    }
                    else {
                        this.PoolOrDestroy();
                    }
                }
            }
        }

        #endregion


        #region Protected methods

        protected virtual void OnStart() {
        }

        protected virtual void OnStop() {
        }

        protected virtual void OnDestroy() {
            this.IsDestroyed = true;
        }

        #endregion

        #region IPoolable

        /// <summary>
        /// Passing true includes inactive children. The pooled lists avoid allocating new lists
        /// each time an effect is pooled.
        /// </summary>
        void IPoolable.BeforePool() {
            List<TrailRenderer> trailRenderers = ListPool<TrailRenderer>.Get();
            GetComponentsInChildren<TrailRenderer>(true, trailRenderers);
            foreach (TrailRenderer trailRenderer in trailRenderers) {
                trailRenderer.Clear();
            }
            ListPool<TrailRenderer>.Pool(trailRenderers);

            List<ParticleSystem> particleSystems = ListPool<ParticleSystem>.Get();
            GetComponentsInChildren(true, particleSystems);
            foreach (var particleSystem in particleSystems) {
                particleSystem.Clear(true);
            }
            ListPool<ParticleSystem>.Pool(particleSystems);

            List<Animator> animators = ListPool<Animator>.Get();
            GetComponentsInChildren<Animator>(true, animators);
            foreach (var animator in animators) {
                // Only animators that are already initialized are rebound back to their default
                // pose.
                if (animator.isInitialized) {
                    animator.Rebind();
                }
            }
            ListPool<Animator>.Pool(animators);
        }

        #endregion

        private void PoolOrDestroy() {
            // Unity overloads the null comparison, so this also skips a GameObject that has
            // already been destroyed.
            if (this.gameObject != null) {
                this.IsRunning = false;
                // The listeners are invoked before they are removed, so each listener fires
                // exactly once for each run.
                this.onPrepareStop.Invoke();
                this.onPrepareStop.RemoveAllListeners();

                if (this.isPoolable) {
                    PrefabPool.Pool(this.gameObject);
                }
                else {
                    Destroy(this.gameObject);
                }
            }
        }

        private System.Collections.IEnumerator PerformStop() {
            yield return new WaitForSeconds(this.stopDelay);
            this.PoolOrDestroy();
        }
    }
}
