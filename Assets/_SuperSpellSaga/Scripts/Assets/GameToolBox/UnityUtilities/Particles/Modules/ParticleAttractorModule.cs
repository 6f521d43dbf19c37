/*
 * Pulls a particle system's live particles toward a point each frame. Particles within the kill
 * distance are ended and reported through OnParticleReachedTarget. The others move toward the
 * point if they are inside the attraction radius, or if attractAllParticles is set. Their speed is
 * force times an optional curve of closeness, and an optional size curve can set or scale their
 * size. The point is given in world space and shifted for local simulation space.
 */
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.Particles.Modules
{
    [RequireComponent(typeof(ParticleSystem))]
    [ExecuteInEditMode]
    public class ParticleAttractorModule : ParticleSystemModule
    {
        [SerializeField]
        private Vector3 attractorPosition;
        [SerializeField]
        private bool useAttractionCurve = true;
        [SerializeField]
        private AnimationCurve attractionCurve = AnimationCurve.Constant(0f, 1f, 1f);
        [SerializeField]
        private float force;
        [SerializeField]
        private bool useSizeCurve;
        [SerializeField]
        private bool useRelativeSize;
        [SerializeField]
        private AnimationCurve sizeCurve = AnimationCurve.Constant(0f, 1f, 1f);
        [SerializeField]
        private float killDistance = 0.1f;
        /// <summary>
        /// Zero or below turns off attraction, kill checks and size changes; ResetModule sets it
        /// back to zero.
        /// </summary>
        [SerializeField]
        private float attractionDistance;
        [SerializeField]
        private bool attractAllParticles;
        private float elapsed;


        public event System.Action OnParticleReachedTarget;



        public ParticleAttractorParameters Parameters { get; set; }
        public Vector3 AttractorPosition
        {
            get
            {
                return this.attractorPosition;
            }
            set
            {
                this.attractorPosition = value;
            }
        }
        public float Force
        {
            get
            {
                return this.force;
            }
            set
            {
                this.force = value;
            }
        }
        public float KillDistance
        {
            get
            {
                return this.killDistance;
            }
            set
            {
                this.killDistance = value;
            }
        }
        public float AttractionDistance
        {
            get
            {
                return this.attractionDistance;
            }
            set
            {
                this.attractionDistance = value;
            }
        }
        public bool AttractAllParticles
        {
            get
            {
                return this.attractAllParticles;
            }
            set
            {
                this.attractAllParticles = value;
            }
        }



        /// <summary>
        /// Replay calls this, so attraction stays off after a replay until AttractionDistance is
        /// set again.
        /// </summary>
        public void ResetModule()
        {
            this.elapsed = 0f;
            this.attractionDistance = 0f;
        }



        protected override void UpdateParticles(ParticleSystem.Particle[] particles, int particleCount)
        {
            if (particleCount == 0)
            {
                return;
            }
            if(this.attractionDistance <= 0f)
            {
                return;
            }

            var _attractorPosition = this.attractorPosition;

            // For local simulation space the attractor is shifted by the transform's position
            // before particles are compared with it.
            if (this.ParticleSystem.main.simulationSpace == ParticleSystemSimulationSpace.Local)
            {
                _attractorPosition -= this.transform.position;
            }

            float squaredAttractionDistance = this.attractionDistance * this.attractionDistance;
            float squaredkillDistance = this.killDistance * this.killDistance;

            for (var i = 0; i < particleCount; i++)
            {
                var particle = particles[i];
                // Particles with almost no lifetime left are skipped.
                if (particle.remainingLifetime <= 0.001f)
                {
                    continue;
                }

                var position = particle.position;
                float sqrDistance = (_attractorPosition - position).sqrMagnitude;
                // A lifetime of zero lets the system remove the particle. The event fires once for
                // each such particle in this frame.
                if (sqrDistance <= squaredkillDistance)
                {
                    particle.remainingLifetime = 0f;
                    this.OnParticleReachedTarget?.Invoke();
                }
                else
                {
                    // This is computed from squared distances: 1 at the attractor, 0 at the
                    // radius, negative beyond it. Example: a radius of 2 and a distance of 1 give
                    // 1 - 1/4 = 0.75.
                    float lerp = 1f - (sqrDistance / squaredAttractionDistance);

                    if (this.useSizeCurve)
                    {
                        float size = this.sizeCurve.Evaluate(lerp);
                        // Relative mode multiplies the current startSize every frame, so a curve
                        // value of 0.9 shrinks a particle by 10% per frame, compounding.
                        particle.startSize = this.useRelativeSize ? particle.startSize * size : size;
                    }

                    // With attractAllParticles, particles outside the radius move as well, and the
                    // curve is then evaluated at a negative lerp.
                    if (attractAllParticles || sqrDistance < squaredAttractionDistance)
                    {
                        var attractionValue = useAttractionCurve ? attractionCurve.Evaluate(lerp) : 1f;
                        // MoveTowards never overshoots. Example: force 5, a curve value of 1 and a
                        // 0.02 s frame move a particle at most 0.1 units.
                        position = Vector3.MoveTowards(position, _attractorPosition, attractionValue * this.force * Time.deltaTime);
                        particle.position = position;
                    }
                }

                // Particle is a struct, so the edited copy has to be written back.
                particles[i] = particle;
            }
        }



        /// <summary>
        /// Emits with the stored parameters if there are any; otherwise it plays the system
        /// normally.
        /// </summary>
        [ContextMenu("Replay")]
        private void Replay()
        {
            this.ResetModule();

            if (this.Parameters == null)
            {
                this.ParticleSystem.Play();
            }
            else
            {
                this.ParticleSystem.Emit(this.Parameters.EmitParams, this.Parameters.Count);
            }
        }
    }
}
