// Stand-in for the Unity engine: AnimationClip, AnimationEvent and the legacy Animation component (the clip it
// plays fires its events as its time passes them, each frame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = string.Empty;
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        /// <summary>
        /// This is always null in this stub. Unity gives the state of the legacy Animation that
        /// fired the event.
        /// </summary>
        public AnimationState animationState { get { return null; } }
    }

    public sealed class AnimationClip : Object
    {
        [NonSerialized] private readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public AnimationClip() { }

        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); }
        }

        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }

        // The events whose time lies in [from, until) seconds of playing the clip (a looping clip's each loop),
        // called by name on the object's components as the engine calls them, with the parameter a method takes.
        internal void Fire(GameObject target, float from, float until)
        {
            if (m_Events.Count == 0 || until <= from) return;
            float loop = isLooping && length > 0f ? length : float.PositiveInfinity;
            for (float start = isLooping && length > 0f ? (float)Math.Floor(from / length) * length : 0f; start < until; start += loop)
            {
                foreach (AnimationEvent e in m_Events.ToArray())
                {
                    float at = start + e.time;
                    if (at < from || at >= until || target == null || !target.activeInHierarchy) continue;
                    object parameter = e.stringParameter ?? (e.objectReferenceParameter != null ? e.objectReferenceParameter
                        : e.intParameter != 0 ? e.intParameter : e.floatParameter != 0f ? (object)e.floatParameter : null);
                    target.SendMessage(e.functionName, parameter, SendMessageOptions.RequireReceiver);
                }
            }
        }
    }

    public sealed class AnimationState
    {
        internal AnimationClip m_Clip;
        internal string m_Name;
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
        public float speed { get; set; } = 1f;
        public float length { get { return m_Clip == null ? 0f : m_Clip.length; } }
        public int layer { get; set; }
        public AnimationClip clip { get { return m_Clip; } }
        public string name { get { return m_Name; } set { m_Name = value; } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] private AnimationClip m_Clip;
        [SerializeField] private bool m_PlayAutomatically = true;
        [SerializeField] private WrapMode m_WrapMode;
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        private AnimationState m_Playing;
        private double m_PlayStart;
        // The time in the playing clip (seconds) up to which its events have fired.
        private float m_EventTime;
        private static readonly List<Animation> s_Animations = new List<Animation>();

        public Animation() { lock (s_Animations) s_Animations.Add(this); }

        // The legacy animations' update of a frame: the playing clip's events as its time passes them.
        internal static void UpdateAll()
        {
            foreach (Animation a in Engine.Alive(s_Animations))
            {
                AnimationState s = a.m_Playing;
                if (a.m_Destroyed || !a.isActiveAndEnabled || s == null || s.m_Clip == null) continue;
                float until = (float)(Time.timeAsDouble - a.m_PlayStart) * (s.speed == 0f ? 1f : Math.Abs(s.speed));
                if (!s.m_Clip.isLooping && s.wrapMode != WrapMode.Loop && a.m_WrapMode != WrapMode.Loop) until = Math.Min(until, s.length + 1e-4f);
                float from = a.m_EventTime;
                a.m_EventTime = Math.Max(from, until);
                s.m_Clip.Fire(a.gameObject, from, until);
            }
        }

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        public bool isPlaying
        {
            get
            {
                if (m_Playing == null) return false;
                if (m_Playing.wrapMode == WrapMode.Loop || m_WrapMode == WrapMode.Loop) return true;
                return Time.timeAsDouble - m_PlayStart < m_Playing.length / (m_Playing.speed == 0f ? 1f : Math.Abs(m_Playing.speed));
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (m_States.TryGetValue(name, out s)) return s;
                if (m_Clip != null && m_Clip.name == name) { AddClip(m_Clip, name); return m_States[name]; }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            m_States[newName] = new AnimationState { m_Clip = clip, m_Name = newName, wrapMode = clip.wrapMode };
        }

        /// <summary>
        /// The frame range is ignored and the whole clip is added. Unity builds a clip from frames
        /// firstFrame to lastFrame.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }

        public bool Play() { return m_Clip != null && Play(m_Clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            m_Playing = s;
            m_PlayStart = Time.timeAsDouble;
            m_EventTime = 0f;
            s.enabled = true;
            s.time = 0f;
            return true;
        }
        /// <summary>
        /// This starts the clip at once and returns its own state. Unity queues it after the
        /// current animation and returns a new, duplicated state.
        /// </summary>
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation); }

        public bool IsPlaying(string name) { return isPlaying && m_Playing != null && m_Playing.name == name; }

        public void Stop()
        {
            if (m_Playing != null) m_Playing.enabled = false;
            m_Playing = null;
        }

        public void Stop(string name) { if (m_Playing != null && m_Playing.name == name) Stop(); }
        public void Rewind() { if (m_Playing != null) { m_PlayStart = Time.timeAsDouble; m_EventTime = 0f; } }
        public void Rewind(string name) { if (m_Playing != null && m_Playing.name == name) Rewind(); }
        /// <summary>
        /// This is empty in this stub. Unity samples the enabled states at their current time and
        /// applies them to the object.
        /// </summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
    }
}
