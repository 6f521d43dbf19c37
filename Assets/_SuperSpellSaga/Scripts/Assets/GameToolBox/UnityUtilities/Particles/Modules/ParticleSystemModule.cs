/*
 * A base component that, each LateUpdate while its particle system is alive and playing, copies
 * the live particles into a buffer, lets subclasses edit them in UpdateParticles and writes them
 * back. It also runs in edit mode.
 */
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.Particles.Modules
{
    [RequireComponent(typeof(ParticleSystem))]
    [ExecuteInEditMode]
    public class ParticleSystemModule : MonoBehaviour
    {
        public ParticleSystem ParticleSystem { get; private set; }

        private ParticleSystem.Particle[] particles;



        /// <summary>
        /// Subclasses that override Awake must call this, or ParticleSystem and the buffer stay
        /// null.
        /// </summary>
        protected virtual void Awake()
        {
            this.ParticleSystem = this.GetComponent<ParticleSystem>();
            // The buffer is sized once, from maxParticles at Awake.
            this.particles = new ParticleSystem.Particle[this.ParticleSystem.main.maxParticles];
        }



        private void LateUpdate()
        {
            if(!this.ParticleSystem.IsAlive() || !this.ParticleSystem.isPlaying)
            {
                return;
            }

            // Only the first particleAmount entries of the buffer are valid and passed on.
            var particleAmount = this.ParticleSystem.GetParticles(this.particles);
            if(particleAmount > 0)
            {
                this.UpdateParticles(this.particles, particleAmount);
                this.ParticleSystem.SetParticles(this.particles, particleAmount);
            }
        }

        protected virtual void UpdateParticles(ParticleSystem.Particle[] particles, int particleCount)
        {
        }
    }

}
