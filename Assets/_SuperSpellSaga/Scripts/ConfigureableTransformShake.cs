/*
 * Adds inspector-set strength and frequency to TransformShake, so a shake can start on Awake or
 * from other code without passing parameters.
 */
#region Using Statements

using UnityEngine;

#endregion


namespace Assets._SuperSpellSaga.Scripts
{
    public class ConfigureableTransformShake : TransformShake
    {
        #region Fields

        [SerializeField] private bool startOnAwake;
        [SerializeField] private Vector3 strength;
        [SerializeField] private float frequency;

        #endregion


        #region Methods

        private void Awake()
        {
            if (this.startOnAwake)
            {
                this.StartShaking();
            }
        }

        /// <summary>
        /// Goes through the base StartShaking, which shakes for one hour, so this runs until
        /// StopShaking unless that hour passes.
        /// </summary>
        public void StartShaking()
        {
            this.StartShaking(this.strength, this.frequency);
        }

        public void StartShaking(System.TimeSpan duration)
        {
            this.Shake(this.strength, duration, this.frequency);
        }

        #endregion
    }
}
