// Stand-in for the Unity engine: AnimationClip, AnimationEvent and the legacy Animation component.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = string.Empty;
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
            s.enabled = true;
            s.time = 0f;
            return true;
        }
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation); }

        public bool IsPlaying(string name) { return isPlaying && m_Playing != null && m_Playing.name == name; }

        public void Stop()
        {
            if (m_Playing != null) m_Playing.enabled = false;
            m_Playing = null;
        }

        public void Stop(string name) { if (m_Playing != null && m_Playing.name == name) Stop(); }
        public void Rewind() { if (m_Playing != null) m_PlayStart = Time.timeAsDouble; }
        public void Rewind(string name) { if (m_Playing != null && m_Playing.name == name) Rewind(); }
        public void Sample() { }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
    }
}
