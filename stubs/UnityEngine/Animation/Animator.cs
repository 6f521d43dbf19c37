// Stand-in for the Unity engine: Animator (parameters and current state kept; the controller's transitions
// are taken on exit time, bool or int conditions; a state Play starts is what every read sees until the animator's
// frame update, before its transitions; enabled on an active object, it follows its controller each frame and fires
// the events of its states' clips; nothing is animated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_Name;
        internal int m_Tag;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;
        internal bool m_Loop;
        public int shortNameHash { get { return m_Name; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_Clip;
        internal float m_Weight;
        public AnimationClip clip { get { return m_Clip; } }
        public float weight { get { return m_Weight; } }
    }

    public class RuntimeAnimatorController : Object
    {
        [NonSerialized] internal readonly List<AnimationClip> m_Clips = new List<AnimationClip>();
        [NonSerialized] internal readonly List<Transition> m_Transitions = new List<Transition>();
        [NonSerialized] internal readonly Dictionary<int, AnimationClip> m_StateClips = new Dictionary<int, AnimationClip>();

        internal sealed class Transition
        {
            public int From;
            public int To;
            public float ExitTime;
            public int Parameter;
            public bool Value;
            // An int parameter's condition: the value it equals (null: a bool or trigger).
            public int? IntValue;
        }

        /// <summary>The state the base layer starts in, as the controller asset names it (none: no state).</summary>
        public string defaultState;

        /// <summary>
        /// A transition of the base layer's state machine, as the controller asset holds it: taken once
        /// the state has run for exitTime (normalized; below 0: at any time) and, when a bool parameter
        /// is named, that parameter has the value (a trigger of that name, set, which it consumes).
        /// </summary>
        public void AddTransition(string from, string to, float exitTime, string boolParameter = null, bool value = false)
        {
            m_Transitions.Add(new Transition
            {
                From = Animator.StringToHash(from),
                To = Animator.StringToHash(to),
                ExitTime = exitTime,
                Parameter = boolParameter == null ? 0 : Animator.StringToHash(boolParameter),
                Value = value
            });
        }

        /// <summary>A transition on an int parameter of the base layer, taken once it equals the value (QuestAdBonusWidget's State).</summary>
        public void AddTransition(string from, string to, float exitTime, string intParameter, int value)
        {
            AddTransition(from, to, exitTime, intParameter, false);
            m_Transitions[m_Transitions.Count - 1].IntValue = value;
        }

        /// <summary>The clip a state of the base layer plays, as the controller asset holds it: its length and events.</summary>
        public void AddState(string name, AnimationClip clip)
        {
            m_StateClips[Animator.StringToHash(name)] = clip;
            m_Clips.Add(clip);
        }
    }

    public sealed class Animator : Behaviour
    {
        private sealed class LayerState
        {
            public int StateHash;
            public double StartTime;
            public float Weight = 1f;
            // A state Play starts: every read sees it until the animator's frame update, as in the engine.
            public bool Played;
            // The time in the state (seconds) up to which its clip's events have fired.
            public float EventTime;
        }

        private static readonly List<Animator> s_Animators = new List<Animator>();

        private static readonly Dictionary<string, int> s_Hashes = new Dictionary<string, int>();
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private AnimatorUpdateMode m_UpdateMode;
        [SerializeField] private AnimatorCullingMode m_CullingMode;
        [SerializeField] private bool m_ApplyRootMotion;

        // Length (seconds) a state is taken to last where the controller gives it no clip.
        private const float StateLength = 1f;

        public Animator() { lock (s_Animators) s_Animators.Add(this); }

        // The animators' update of a frame, after the scripts' Update and coroutines, before LateUpdate.
        internal static void UpdateAll()
        {
            foreach (Animator a in Engine.Alive(s_Animators))
            {
                if (a.m_Destroyed || !a.isActiveAndEnabled || a.m_Controller == null) continue;
                LayerState s = a.Layer(0);
                if (s.Played) a.FireEvents(s, a.Elapsed(s));
                else a.TakeTransitions(s);
                s.Played = false;
            }
        }

        private float LengthOf(int stateHash)
        {
            AnimationClip clip;
            return m_Controller != null && m_Controller.m_StateClips.TryGetValue(stateHash, out clip) && clip.length > 0f ? clip.length : StateLength;
        }

        private float Elapsed(LayerState s) { return (float)(Time.timeAsDouble - s.StartTime) * m_Speed; }

        // The events of the current state's clip from the last fired time up to the given time in the state
        // (a looping clip's each loop), sent to the components of the object as the engine sends them.
        private void FireEvents(LayerState s, float until)
        {
            AnimationClip clip;
            if (m_Controller == null || !m_Controller.m_StateClips.TryGetValue(s.StateHash, out clip))
            {
                s.EventTime = until;
                return;
            }
            float from = s.EventTime;
            s.EventTime = Math.Max(from, until);
            clip.Fire(gameObject, from, until);
        }

        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            lock (s_Hashes)
            {
                int h;
                if (s_Hashes.TryGetValue(name, out h)) return h;
                unchecked
                {
                    // CRC-32 of the name, as a signed int.
                    uint crc = 0xFFFFFFFF;
                    foreach (char ch in name)
                    {
                        crc ^= (byte)ch;
                        for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                    }
                    h = (int)~crc;
                }
                s_Hashes[name] = h;
                s_Names[h] = name;
                return h;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public bool isInitialized { get { return isActiveAndEnabled; } }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool fireEvents { get; set; } = true;

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
                foreach (KeyValuePair<int, float> p in m_Floats) list.Add(new AnimatorControllerParameter { name = NameOf(p.Key), type = AnimatorControllerParameterType.Float });
                foreach (KeyValuePair<int, int> p in m_Ints) list.Add(new AnimatorControllerParameter { name = NameOf(p.Key), type = AnimatorControllerParameterType.Int });
                foreach (KeyValuePair<int, bool> p in m_Bools) list.Add(new AnimatorControllerParameter { name = NameOf(p.Key), type = AnimatorControllerParameterType.Bool });
                return list.ToArray();
            }
        }

        private static string NameOf(int hash)
        {
            lock (s_Hashes)
            {
                string n;
                return s_Names.TryGetValue(hash, out n) ? n : hash.ToString();
            }
        }

        public void SetFloat(string name, float value) { m_Floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_Ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return m_Ints.TryGetValue(id, out v) ? v : 0; }
        public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }
        public void SetTrigger(string name) { m_Triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); }
        public void ResetTrigger(string name) { m_Triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }

        private LayerState Layer(int layer)
        {
            LayerState s;
            if (!m_Layers.TryGetValue(layer, out s))
            {
                s = new LayerState();
                if (layer == 0 && m_Controller != null) s.StateHash = StringToHash(m_Controller.defaultState);
                m_Layers[layer] = s;
            }
            return s;
        }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            LayerState s = Layer(layer < 0 ? 0 : layer);
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (s.StateHash == stateNameHash) return;
                normalizedTime = 0f;
            }
            s.StateHash = stateNameHash;
            s.Played = true;
            s.EventTime = normalizedTime * LengthOf(stateNameHash);
            s.StartTime = Time.timeAsDouble - s.EventTime / (m_Speed == 0f ? 1f : m_Speed);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState s = Layer(layerIndex);
            if (layerIndex == 0 && m_Controller != null && !s.Played)
            {
                TakeTransitions(s);
            }
            float length = LengthOf(s.StateHash);
            return new AnimatorStateInfo
            {
                m_FullPath = s.StateHash,
                m_Name = s.StateHash,
                m_NormalizedTime = Elapsed(s) / length,
                m_Length = length,
                m_Speed = m_Speed
            };
        }

        // The controller's transitions out of the current state, in order, while their conditions hold; the
        // events of each state left fire up to its exit, those of the state reached from its start.
        private void TakeTransitions(LayerState s)
        {
            for (int step = 0; step < 16; step++)
            {
                RuntimeAnimatorController.Transition taken = null;
                float length = LengthOf(s.StateHash);
                float elapsed = Elapsed(s) / length;
                foreach (RuntimeAnimatorController.Transition t in m_Controller.m_Transitions)
                {
                    if (t.From == s.StateHash && elapsed >= t.ExitTime && (t.Parameter == 0 || (t.IntValue.HasValue ? GetInteger(t.Parameter) == t.IntValue : GetBool(t.Parameter) == t.Value || t.Value && m_Triggers.Remove(t.Parameter))))
                    {
                        taken = t;
                        break;
                    }
                }
                FireEvents(s, taken == null || taken.ExitTime < 0f ? elapsed * length : Math.Min(elapsed, taken.ExitTime) * length);
                if (taken == null)
                {
                    return;
                }
                s.StateHash = taken.To;
                s.StartTime = Time.timeAsDouble;
                s.EventTime = 0f;
            }
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips) { clips.Clear(); }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public int GetNextAnimatorClipInfoCount(int layerIndex) { return 0; }
        public AnimatorControllerParameter GetParameter(int index) { return parameters[index]; }

        public void Rebind()
        {
            m_Layers.Clear();
            m_Triggers.Clear();
        }

        public void Update(float deltaTime) { }
        public void StopPlayback() { }
        public void StartRecording(int frameCount) { }
        public void StopRecording() { }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
