// Stand-in for the Unity engine: ParticleSystem (particles kept as data and aged with time; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }

    public partial class ParticleSystem
    {
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_Mode;
            [SerializeField] private float m_ConstantMin;
            [SerializeField] private float m_ConstantMax;
            [SerializeField] private float m_CurveMultiplier;
            [SerializeField] private AnimationCurve m_CurveMin;
            [SerializeField] private AnimationCurve m_CurveMax;

            public MinMaxCurve(float constant) { this = default(MinMaxCurve); m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = constant; m_ConstantMax = constant; m_CurveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) { this = default(MinMaxCurve); m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; m_CurveMultiplier = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { this = default(MinMaxCurve); m_Mode = ParticleSystemCurveMode.Curve; m_CurveMultiplier = multiplier; m_CurveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) { this = default(MinMaxCurve); m_Mode = ParticleSystemCurveMode.TwoCurves; m_CurveMultiplier = multiplier; m_CurveMin = min; m_CurveMax = max; }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }

            public float Evaluate(float time) { return Evaluate(time, 1f); }

            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant: return m_ConstantMax;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return m_CurveMax == null ? 0f : m_CurveMax.Evaluate(time) * m_CurveMultiplier;
                    default:
                        float a = m_CurveMin == null ? 0f : m_CurveMin.Evaluate(time);
                        float b = m_CurveMax == null ? 0f : m_CurveMax.Evaluate(time);
                        return Mathf.Lerp(a, b, lerpFactor) * m_CurveMultiplier;
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_Mode;
            [SerializeField] private Color m_ColorMin;
            [SerializeField] private Color m_ColorMax;
            [SerializeField] private Gradient m_GradientMin;
            [SerializeField] private Gradient m_GradientMax;

            public MinMaxGradient(Color color) { this = default(MinMaxGradient); m_Mode = ParticleSystemGradientMode.Color; m_ColorMin = color; m_ColorMax = color; }
            public MinMaxGradient(Color min, Color max) { this = default(MinMaxGradient); m_Mode = ParticleSystemGradientMode.TwoColors; m_ColorMin = min; m_ColorMax = max; }
            public MinMaxGradient(Gradient gradient) { this = default(MinMaxGradient); m_Mode = ParticleSystemGradientMode.Gradient; m_GradientMax = gradient; }
            public MinMaxGradient(Gradient min, Gradient max) { this = default(MinMaxGradient); m_Mode = ParticleSystemGradientMode.TwoGradients; m_GradientMin = min; m_GradientMax = max; }

            public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Gradient gradient { get { return m_GradientMax; } set { m_GradientMax = value; } }

            public Color Evaluate(float time) { return Evaluate(time, 1f); }

            public Color Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemGradientMode.Color: return m_ColorMax;
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor);
                    case ParticleSystemGradientMode.Gradient:
                    // RandomColor reads the gradient at the given time here, whereas Unity picks a
                    // random point on the gradient.
                    case ParticleSystemGradientMode.RandomColor: return m_GradientMax == null ? Color.white : m_GradientMax.Evaluate(time);
                    default:
                        Color a = m_GradientMin == null ? Color.white : m_GradientMin.Evaluate(time);
                        Color b = m_GradientMax == null ? Color.white : m_GradientMax.Evaluate(time);
                        return Color.Lerp(a, b, lerpFactor);
                }
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        public struct Particle
        {
            private Vector3 m_Position;
            private Vector3 m_Velocity;
            private Vector3 m_AnimatedVelocity;
            private Vector3 m_AxisOfRotation;
            private Vector3 m_Rotation;
            private Vector3 m_AngularVelocity;
            private Vector3 m_StartSize;
            private Color32 m_StartColor;
            private uint m_RandomSeed;
            private float m_Lifetime;
            private float m_StartLifetime;

            public Vector3 position { get { return m_Position; } set { m_Position = value; } }
            public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
            public float rotation { get { return m_Rotation.z; } set { m_Rotation = new Vector3(0f, 0f, value); } }
            public Vector3 rotation3D { get { return m_Rotation; } set { m_Rotation = value; } }
            public float startSize { get { return m_StartSize.x; } set { m_StartSize = new Vector3(value, value, value); } }
            public Vector3 startSize3D { get { return m_StartSize; } set { m_StartSize = value; } }
            public Color32 startColor { get { return m_StartColor; } set { m_StartColor = value; } }
            public uint randomSeed { get { return m_RandomSeed; } set { m_RandomSeed = value; } }
            public float remainingLifetime { get { return m_Lifetime; } set { m_Lifetime = value; } }
            public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
            [Obsolete("Please use Particle.remainingLifetime instead. (UnityUpgradable) -> UnityEngine.ParticleSystem/Particle.remainingLifetime", false)]
            public float lifetime { get { return m_Lifetime; } set { m_Lifetime = value; } }
        }

        public struct EmitParams
        {
            internal bool m_PositionSet, m_VelocitySet, m_StartSizeSet, m_StartColorSet, m_LifetimeSet, m_RotationSet;
            internal Vector3 m_Position, m_Velocity, m_StartSize, m_Rotation;
            internal Color32 m_StartColor;
            internal float m_StartLifetime;

            /// <summary>
            /// Reading gives an empty particle and writing is ignored, whereas Unity copies every
            /// field of the given particle into the emit parameters.
            /// </summary>
            public Particle particle { get { return new Particle(); } set { } }
            public Vector3 position { get { return m_Position; } set { m_Position = value; m_PositionSet = true; } }
            /// <summary>
            /// This flag is stored but Emit never reads it, since no shape is applied here.
            /// </summary>
            public bool applyShapeToPosition { get; set; }
            public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_VelocitySet = true; } }
            public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; m_LifetimeSet = true; } }
            public float startSize { get { return m_StartSize.x; } set { m_StartSize = new Vector3(value, value, value); m_StartSizeSet = true; } }
            public Vector3 startSize3D { get { return m_StartSize; } set { m_StartSize = value; m_StartSizeSet = true; } }
            public float rotation { get { return m_Rotation.z; } set { m_Rotation = new Vector3(0f, 0f, value); m_RotationSet = true; } }
            public Vector3 rotation3D { get { return m_Rotation; } set { m_Rotation = value; m_RotationSet = true; } }
            public Color32 startColor { get { return m_StartColor; } set { m_StartColor = value; m_StartColorSet = true; } }
            /// <summary>
            /// Emit never reads this seed.
            /// </summary>
            public uint randomSeed { get; set; }
            public void ResetPosition() { m_PositionSet = false; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public MinMaxCurve startDelay { get { return m_System.m_StartDelay; } set { m_System.m_StartDelay = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            /// <summary>
            /// startSize3D and scalingMode live in this struct itself, and main hands out a fresh
            /// module on each read, so a value set here is lost at once; Unity's module properties
            /// write through to the system.
            /// </summary>
            public bool startSize3D { get; set; }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_System.m_SimulationSpace; } set { m_System.m_SimulationSpace = value; } }
            public ParticleSystemScalingMode scalingMode { get; set; }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
            public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = Math.Max(0, value); } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get { return m_System.m_ShapeEnabled; } set { m_System.m_ShapeEnabled = value; } }
            /// <summary>
            /// These shape values live only in the fresh struct and never reach emission, which
            /// always starts at the transform or the origin, whereas Unity spawns particles over
            /// the configured shape.
            /// </summary>
            public float radius { get; set; }
            public float angle { get; set; }
            public Vector3 position { get; set; }
            public Vector3 rotation { get; set; }
            public Vector3 scale { get; set; }
        }
    }

    public sealed partial class ParticleSystem : Component
    {
        [SerializeField] internal float m_Duration = 5f;
        [SerializeField] internal bool m_Loop = true;
        /// <summary>
        /// Start delay, gravity modifier, emission enabled and rate over time are stored, but
        /// nothing here uses them: playing starts at once, particles feel no gravity and none are
        /// emitted on their own, unlike Unity.
        /// </summary>
        [SerializeField] internal MinMaxCurve m_StartDelay = new MinMaxCurve(0f);
        [SerializeField] internal MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        [SerializeField] internal MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
        [SerializeField] internal MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        [SerializeField] internal MinMaxCurve m_StartRotation = new MinMaxCurve(0f);
        [SerializeField] internal MinMaxCurve m_GravityModifier = new MinMaxCurve(0f);
        [SerializeField] internal MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] internal ParticleSystemSimulationSpace m_SimulationSpace;
        [SerializeField] internal float m_SimulationSpeed = 1f;
        [SerializeField] internal bool m_UseUnscaledTime;
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal int m_MaxParticles = 1000;
        [SerializeField] internal bool m_EmissionEnabled = true;
        [SerializeField] internal MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);
        [SerializeField] internal bool m_ShapeEnabled = true;

        [NonSerialized] private List<Particle> m_Particles = new List<Particle>();
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;
        [NonSerialized] private bool m_Started;
        [NonSerialized] private double m_PlayStart;
        [NonSerialized] private double m_LastAdvance;
        [NonSerialized] private float m_PausedTime;

        public ParticleSystem()
        {
            m_LastAdvance = Now;
        }

        private double Now { get { return m_UseUnscaledTime ? Time.unscaledTimeAsDouble : Time.timeAsDouble; } }

        // Play on awake: the system counts as playing from its creation until it is stopped or played again.
        private void EnsureStarted()
        {
            if (m_Started) return;
            m_Started = true;
            if (m_PlayOnAwake && gameObject != null && gameObject.activeInHierarchy)
            {
                m_Playing = true;
                m_PlayStart = m_LastAdvance;
            }
        }

        /// <summary>
        /// Particles move only when a member calls this: they age by the time since the last call
        /// times the simulation speed and move along their own velocity. Unity updates every frame
        /// and also emits; here particles appear only through Emit.
        /// </summary>
        private void Advance()
        {
            EnsureStarted();
            double now = Now;
            float dt = (float)(now - m_LastAdvance) * m_SimulationSpeed;
            m_LastAdvance = now;
            if (dt <= 0f || m_Paused || m_Particles.Count == 0) return;
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_Particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) { m_Particles.RemoveAt(i); continue; }
                p.position += p.velocity * dt;
                m_Particles[i] = p;
            }
        }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public float time
        {
            get
            {
                Advance();
                if (!m_Playing) return 0f;
                if (m_Paused) return m_PausedTime;
                float t = (float)(Now - m_PlayStart) * m_SimulationSpeed;
                return m_Loop && m_Duration > 0f ? t % m_Duration : Math.Min(t, m_Duration);
            }
            set { m_PlayStart = Now - value / (m_SimulationSpeed == 0f ? 1f : m_SimulationSpeed); }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                if (!m_Playing || m_Paused) return false;
                if (m_Loop) return true;
                return (Now - m_PlayStart) * m_SimulationSpeed < m_Duration || m_Particles.Count > 0;
            }
        }
        public bool isPaused { get { return m_Paused; } }
        public int particleCount { get { Advance(); return m_Particles.Count; } }
        public uint randomSeed { get; set; }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            Advance();
            if (m_Paused) { m_Paused = false; m_PlayStart = Now - m_PausedTime; }
            else if (!isPlaying) { m_Playing = true; m_PlayStart = Now; }
            if (withChildren) ForChildren(ps => ps.Play(false));
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            Advance();
            m_Playing = false;
            m_Paused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) m_Particles.Clear();
            if (withChildren) ForChildren(ps => ps.Stop(false, stopBehavior));
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            Advance();
            if (m_Playing && !m_Paused)
            {
                m_PausedTime = (float)(Now - m_PlayStart);
                m_Paused = true;
            }
            if (withChildren) ForChildren(ps => ps.Pause(false));
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            Advance();
            m_Particles.Clear();
            if (withChildren) ForChildren(ps => ps.Clear(false));
        }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            if (isPlaying || particleCount > 0) return true;
            if (!withChildren) return false;
            bool alive = false;
            ForChildren(ps => alive |= ps.IsAlive(false));
            return alive;
        }

        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }

        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            if (restart) { m_Particles.Clear(); m_PlayStart = Now; }
            // Setting the last advance back by t divided by the speed makes the Advance inside
            // Pause age each particle by t at once. For example, speed 2 and t 4 give a 2 second
            // gap, which is scaled back to 4. Nothing is emitted meanwhile, and fixedTimeStep is
            // ignored.
            m_LastAdvance = Now - t / (m_SimulationSpeed == 0f ? 1f : m_SimulationSpeed);
            m_Playing = true;
            Pause(false);
            if (withChildren) ForChildren(ps => ps.Simulate(t, false, restart, fixedTimeStep));
        }

        public void Emit(int count)
        {
            Advance();
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
            {
                // This one random value drives every two-constant or two-curve property of the
                // particle. Unity draws separate random values for each property.
                float r = Random.value;
                Particle p = new Particle();
                p.position = m_SimulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero;
                // Velocity always points up along world Y at the start speed, whereas Unity takes
                // its direction from the shape.
                p.velocity = Vector3.up * m_StartSpeed.Evaluate(0f, r);
                p.startLifetime = m_StartLifetime.Evaluate(0f, r);
                p.remainingLifetime = p.startLifetime;
                p.startSize = m_StartSize.Evaluate(0f, r);
                p.startColor = m_StartColor.Evaluate(0f, r);
                p.rotation = m_StartRotation.Evaluate(0f, r);
                m_Particles.Add(p);
            }
        }

        public void Emit(EmitParams emitParams, int count)
        {
            Advance();
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
            {
                float r = Random.value;
                Particle p = new Particle();
                p.position = emitParams.m_PositionSet ? emitParams.m_Position : (m_SimulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero);
                p.velocity = emitParams.m_VelocitySet ? emitParams.m_Velocity : Vector3.up * m_StartSpeed.Evaluate(0f, r);
                p.startLifetime = emitParams.m_LifetimeSet ? emitParams.m_StartLifetime : m_StartLifetime.Evaluate(0f, r);
                p.remainingLifetime = p.startLifetime;
                if (emitParams.m_StartSizeSet) p.startSize3D = emitParams.m_StartSize; else p.startSize = m_StartSize.Evaluate(0f, r);
                p.startColor = emitParams.m_StartColorSet ? emitParams.m_StartColor : (Color32)m_StartColor.Evaluate(0f, r);
                // Without a rotation in the parameters, the particle keeps rotation zero instead
                // of the main start rotation that Unity would use.
                if (emitParams.m_RotationSet) p.rotation3D = emitParams.m_Rotation;
                m_Particles.Add(p);
            }
        }

        public int GetParticles(Particle[] particles)
        {
            Advance();
            int n = Math.Min(particles.Length, m_Particles.Count);
            for (int i = 0; i < n; i++) particles[i] = m_Particles[i];
            return n;
        }

        public int GetParticles(Particle[] particles, int size) { return GetParticles(particles, size, 0); }

        public int GetParticles(Particle[] particles, int size, int offset)
        {
            Advance();
            int n = Math.Min(Math.Min(size, particles.Length), m_Particles.Count - offset);
            for (int i = 0; i < n; i++) particles[i] = m_Particles[offset + i];
            return Math.Max(0, n);
        }

        public void SetParticles(Particle[] particles) { SetParticles(particles, particles.Length, 0); }
        public void SetParticles(Particle[] particles, int size) { SetParticles(particles, size, 0); }

        /// <summary>
        /// The offset is ignored and the whole list is replaced by the first size entries with
        /// lifetime left, whereas Unity writes into the range starting at the offset.
        /// </summary>
        public void SetParticles(Particle[] particles, int size, int offset)
        {
            Advance();
            int n = Math.Min(size, particles.Length);
            List<Particle> list = new List<Particle>(n);
            for (int i = 0; i < n; i++)
            {
                if (particles[i].remainingLifetime > 0f) list.Add(particles[i]);
            }
            m_Particles = list;
        }

        private void ForChildren(Action<ParticleSystem> action)
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (!ReferenceEquals(ps, this)) action(ps);
            }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public Vector3 pivot { get; set; }
    }
}
