/*
 * Shakes a transform around its local position with a coroutine. Each step moves it to a random
 * offset scaled per axis, waits, and counts the requested duration down by the game time that
 * passed. Shake stops any running shake first, which restores the position. StartShaking is a
 * one-hour shake that runs until StopShaking is called.
 */
#region Using Statements

using System;
using System.Collections;
using UnityEngine;

#endregion


namespace Assets._SuperSpellSaga.Scripts
{
    public class TransformShake : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Position the shake returns to; refreshed at the start of every shake, so moves made
        /// between shakes are kept.
        /// </summary>
        private Vector3 origin;

        #endregion


        #region Properties

        public bool IsShaking { get; private set; }

        #endregion


        #region Methods

        private void Awake()
        {
            this.IsShaking = false;
            this.origin = this.transform.localPosition;
        }

        public void StartShaking(Vector3 directionStrength, float frequencyInSeconds)
        {
            this.Shake(directionStrength, TimeSpan.FromHours(1), frequencyInSeconds);
        }

        public Coroutine Shake(Vector3 directionalStrengths, TimeSpan duration, float frequencyInSeconds)
        {
            this.StopShaking();

            return this.StartCoroutine(this.PerformShake(directionalStrengths, duration, frequencyInSeconds));
        }

        public void StopShaking()
        {
            if (this.IsShaking)
            {
                // Stops every coroutine on this component, not only the shake.
                this.StopAllCoroutines();

                this.IsShaking = false;
                this.transform.localPosition = this.origin;
            }
        }

        private IEnumerator PerformShake(Vector3 directionalStrengths, TimeSpan duration, float frequency)
        {
            this.IsShaking = true;
            this.origin = this.transform.localPosition;

            // Reused wait object. Frequency is the time between offset changes, so a 1 second
            // duration at 0.25 gives about four offsets. WaitForSeconds uses scaled time, so a
            // time scale of 0 holds the shake.
            WaitForSeconds waitYield = new WaitForSeconds(frequency);

            // The time actually spent in each wait is subtracted, so the shake lasts about the
            // requested duration.
            float remainingDuration = (float) duration.TotalSeconds;

            while (remainingDuration > 0)
            {
                Vector3 directionalOffset = UnityEngine.Random.insideUnitSphere;

                // use a random offset for each axis and keep the shake in the direction that it was started with.
                directionalOffset.x *= directionalStrengths.x;
                directionalOffset.y *= directionalStrengths.y;
                directionalOffset.z *= directionalStrengths.z;

                this.transform.localPosition = this.origin + directionalOffset;

                float waitStart = Time.time;

                yield return waitYield;

                remainingDuration -= Time.time - waitStart;
            }

            this.IsShaking = false;
            this.transform.localPosition = this.origin;
        }

        #endregion
    }
}
