/*
 * Emits a burst of particles at a spawn point and gradually pulls them to a target through an
 * attractor module, reporting arrivals back to the caller. AnimateParticles resets the state and
 * starts a coroutine that emits, waits, widens the module's attraction distance from the closest
 * particle's distance to the farthest over time, and finally attracts all particles. Each arrival
 * event from the module increments a counter. The reached callback fires on the first arrival, or
 * on every arrival, and the finished callback fires once the count equals the requested particle
 * count.
 */
using System;
using System.Collections;
using Assets.GameToolBox.UnityUtilities.Particles.Modules;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class ParticleAttractorAnimator : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem particleSystem;
        [SerializeField]
        public ParticleAttractorModule attractorModule;

        /// <summary>
        /// Passed by value; its two callbacks are copied into fields, so a later call replaces
        /// them.
        /// </summary>
        [Serializable]
        public struct Parameters
        {
            public Vector3 SpawnPosition;
            public Vector3 TargetPosition;
            public int ParticleCount;
            public Action ReachedTargetCallback;
            public Action FinishedCallback;
        }

        /// <summary>
        /// Seconds between emission and the start of attraction.
        /// </summary>
        [SerializeField]
        private float attractionDelay = 1.0f;
        /// <summary>
        /// Maps normalized time over attractionIncreaseDuration to the lerp factor between the
        /// closest and farthest distance; the default is linear.
        /// </summary>
        [SerializeField]
        private AnimationCurve attractionDistanceCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField]
        private float attractionIncreaseDuration = 1.0f;
        /// <summary>
        /// FormerlySerializedAs keeps values that were stored under the old field name.
        /// </summary>
        [SerializeField, FormerlySerializedAs("forceDistanceMultiplier")]
        private float attractionForce = 1.0f;
        [SerializeField, Tooltip("If checked, the particles are faster if they are farther away.")]
        private bool scaleForceByDistance = true;
        /// <summary>
        /// Fraction added on top of the final attraction distance: a farthest particle 10 units
        /// away with 0.025 gives 10.25.
        /// </summary>
        [SerializeField]
        private float maxDistanceCorrection = 0.025f;
        /// <summary>
        /// When false, only the first arrival triggers the reached callback.
        /// </summary>
        [SerializeField]
        private bool fireEventForEachParticle = false;

        /// <summary>
        /// Arrivals counted in the current run.
        /// </summary>
        private int finishedParticleCount;
        /// <summary>
        /// The requested count from Parameters, which arrivals are compared against.
        /// </summary>
        private int emittedParticleCount;
        
        private Action particleReachedTargetCallback;
        private Action finishedCallback;

        public int FinishedParticleCount => finishedParticleCount;
        public int EmittedParticleCount => emittedParticleCount;

        public bool ScaleForceByDistance
        {
            get => scaleForceByDistance;
            set => scaleForceByDistance = value;
        }

        public bool FireEventForEachParticle
        {
            get => fireEventForEachParticle;
            set => fireEventForEachParticle = value;
        }

        private void Awake()
        {
            // Subscribed once for the component's lifetime; the counting relies on the module
            // raising this event for each arriving particle.
            attractorModule.OnParticleReachedTarget += OnCurrencyReachedTarget;
        }
        
        public void AnimateParticles(Parameters parameters)
        {
            // Stopping the coroutine and clearing the particles lets a busy animator restart;
            // callbacks from the previous run are overwritten without being invoked.
            StopAllCoroutines();

            particleSystem.Clear();
            attractorModule.AttractionDistance = 0.0f;
            finishedParticleCount = 0;
            emittedParticleCount = parameters.ParticleCount;
            particleReachedTargetCallback = parameters.ReachedTargetCallback;
            finishedCallback = parameters.FinishedCallback;
            StartCoroutine(AnimateParticles(parameters.SpawnPosition, parameters.TargetPosition, parameters.ParticleCount));
        }

        public void Stop()
        {
            // Halts and clears the burst without calling either callback, so a caller waiting on
            // FinishedCallback is not notified.
            StopAllCoroutines();
            
            particleSystem.Clear();
            attractorModule.AttractionDistance = 0.0f;
        }
        
        private void OnCurrencyReachedTarget()
        {
            finishedParticleCount++;

            // With 30 particles and fireEventForEachParticle false, the reached callback fires
            // once, on arrival 1.
            if ((fireEventForEachParticle) || (finishedParticleCount == 1))
            {
                particleReachedTargetCallback?.Invoke();
            }
            
            // The callbacks are nulled after finishing, so further arrival events cannot fire them
            // again.
            if (finishedParticleCount == emittedParticleCount)
            {
                finishedCallback?.Invoke();
                finishedCallback = null;
                particleReachedTargetCallback = null;
            }
        }

        private IEnumerator AnimateParticles(Vector3 spawnPosition, Vector3 targetPosition, int particles)
        {
            // Attraction is limited at first; the attractor position is set in world space, before
            // the local-space shift below.
            attractorModule.AttractAllParticles = false;
            attractorModule.AttractorPosition = targetPosition;

            // In local simulation space, particle positions are relative to this transform, so
            // both points are shifted by its position (translation only).
            if (particleSystem.main.simulationSpace == ParticleSystemSimulationSpace.Local)
            {
                targetPosition -= transform.position;
                spawnPosition -= transform.position;
            }
            
            // applyShapeToPosition spreads the burst according to the emitter's shape around the
            // spawn point.
            particleSystem.Emit(new ParticleSystem.EmitParams
            {
                position = spawnPosition,
                applyShapeToPosition = true
            }, particles);
            
            yield return new WaitForSeconds(attractionDelay);
            
            // The buffer is sized to maxParticles so GetParticles can return every live particle,
            // and it is reused in the loop below.
            var particleList = new ParticleSystem.Particle[particleSystem.main.maxParticles];
            int count = particleSystem.GetParticles(particleList);
            
            // Starts very large so that the first particle's distance replaces it.
            float minimumSqrDistance = int.MaxValue;
            float maximumSqrDistance = 0.0f;

            for (int i = 0; i < count; i++)
            {
                var particle = particleList[i];
                float sqrDistance = (particle.position - targetPosition).sqrMagnitude;
                minimumSqrDistance = Mathf.Min(minimumSqrDistance, sqrDistance);
            }
            
            float minimalDistance = Mathf.Sqrt(minimumSqrDistance);
            float maximalDistance = Mathf.Sqrt(maximumSqrDistance);
            // Attraction begins at the closest particle's distance and widens from there.
            attractorModule.AttractionDistance = minimalDistance;

            float force = attractionForce;
            if (scaleForceByDistance)
            {
                // For example, a force of 1 with the closest particle 3 units away gives 3, so a
                // burst that lands farther away pulls harder.
                force *= minimalDistance;
            }
            
            attractorModule.Force = force;
            
            float time = 0.0f;
            while (time < attractionIncreaseDuration)
            {
                yield return null;
                time += Time.deltaTime;
                // With a closest distance of 2, a farthest of 10 and a linear curve, halfway
                // through gives an attraction distance of 6.
                float distanceProgress = attractionDistanceCurve.Evaluate(time / attractionIncreaseDuration);
                
                count = particleSystem.GetParticles(particleList);
                // The farthest distance is read again every frame because the particles keep
                // moving.
                maximalDistance = GetMaxParticleDistance(particleList, count, targetPosition);
                attractorModule.AttractionDistance = Mathf.Lerp(minimalDistance, maximalDistance, distanceProgress);
            }
            
            // If attractionIncreaseDuration is zero or less, the loop is skipped and this uses the
            // particles read after the delay.
            maximalDistance = GetMaxParticleDistance(particleList, count, targetPosition);
            attractorModule.AttractionDistance = maximalDistance + (maximalDistance * maxDistanceCorrection);
            attractorModule.AttractAllParticles = true;
        }
        
        /// <summary>
        /// Returns the largest distance from the target over the first particleCount entries, or 0
        /// when the count is zero.
        /// </summary>
        private float GetMaxParticleDistance(ParticleSystem.Particle[] particles, int particleCount, Vector3 targetPosition)
        {
            float maximumSqrDistance = 0.0f;

            for (int i = 0; i < particleCount; i++)
            {
                var particle = particles[i];
                float sqrDistance = (particle.position - targetPosition).sqrMagnitude;
                maximumSqrDistance = Mathf.Max(maximumSqrDistance, sqrDistance);
            }

            return Mathf.Sqrt(maximumSqrDistance);
        }
    }
}
