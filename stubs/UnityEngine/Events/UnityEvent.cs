// Stand-in for the Unity engine: UnityAction delegates and UnityEvent (runtime listeners, and the persistent
// calls a scene or prefab holds: a target's public method by name, invoked before the runtime listeners).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    /// <summary>A call wired in the editor: the target, its method's name and the argument it is given.</summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode;
        [SerializeField] internal Object m_ObjectArgument;
        [SerializeField] internal int m_IntArgument;
        [SerializeField] internal float m_FloatArgument;
        [SerializeField] internal string m_StringArgument;
        [SerializeField] internal bool m_BoolArgument;

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            MethodInfo found = null;
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                int count = method.GetParameters().Length;
                if (method.Name == name && count <= 1 && (found == null || (count == 1) == withArgument))
                {
                    found = method;
                }
            }
            return found;
        }

        internal void Invoke(object[] eventArgs)
        {
            // A call whose target is gone does nothing, as in the engine.
            if (m_Target == null) return;
            MethodInfo method = FindMethod(m_Target.GetType(), m_MethodName, m_Mode != PersistentListenerMode.Void);
            if (method == null) return;
            object[] args;
            switch (m_Mode)
            {
                case PersistentListenerMode.Void: args = new object[0]; break;
                case PersistentListenerMode.EventDefined: args = eventArgs; break;
                case PersistentListenerMode.Object: args = new object[] { m_ObjectArgument }; break;
                case PersistentListenerMode.Int:
                    Type parameter = method.GetParameters()[0].ParameterType;
                    args = new object[] { parameter.IsEnum ? Enum.ToObject(parameter, m_IntArgument) : m_IntArgument };
                    break;
                case PersistentListenerMode.Float: args = new object[] { m_FloatArgument }; break;
                case PersistentListenerMode.String: args = new object[] { m_StringArgument }; break;
                default: args = new object[] { m_BoolArgument }; break;
            }
            if (method.GetParameters().Length != args.Length) return;
            try
            {
                method.Invoke(m_Target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private readonly List<Delegate> m_Listeners = new List<Delegate>();
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>
        /// The engine's part: a persistent call as the engine reads it from a scene or prefab: the
        /// target's public method by name, given the argument (null: the method takes none, or the
        /// event's own).
        /// </summary>
        public void AddPersistentCall(Object target, string methodName, object argument)
        {
            PersistentCall call = new PersistentCall { m_Target = target, m_MethodName = methodName };
            MethodInfo method = PersistentCall.FindMethod(target.GetType(), methodName, argument != null);
            if (method == null || method.GetParameters().Length == 0) call.m_Mode = PersistentListenerMode.Void;
            else if (argument == null) call.m_Mode = PersistentListenerMode.EventDefined;
            else if (argument is Object) { call.m_Mode = PersistentListenerMode.Object; call.m_ObjectArgument = (Object)argument; }
            else if (argument is string) { call.m_Mode = PersistentListenerMode.String; call.m_StringArgument = (string)argument; }
            else if (argument is bool) { call.m_Mode = PersistentListenerMode.Bool; call.m_BoolArgument = (bool)argument; }
            else if (argument is float || argument is double) { call.m_Mode = PersistentListenerMode.Float; call.m_FloatArgument = Convert.ToSingle(argument); }
            else { call.m_Mode = PersistentListenerMode.Int; call.m_IntArgument = Convert.ToInt32(argument); }
            m_PersistentCalls.Add(call);
        }

        /// <summary>The persistent calls first, as the engine runs them, then the runtime listeners.</summary>
        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray()) call.Invoke(eventArgs);
        }

        protected void AddDelegate(Delegate d) { if (d != null) m_Listeners.Add(d); }

        /// <summary>
        /// Removes only the most recently added matching delegate and then stops, so a listener
        /// added twice needs two calls; Unity's RemoveListener removes every runtime call that
        /// matches the target and method.
        /// </summary>
        protected void RemoveDelegate(Delegate d)
        {
            if (d == null) return;
            for (int i = m_Listeners.Count - 1; i >= 0; i--)
            {
                if (m_Listeners[i].Equals(d)) { m_Listeners.RemoveAt(i); return; }
            }
        }

        protected Delegate[] Snapshot() { return m_Listeners.ToArray(); }

        public void RemoveAllListeners() { m_Listeners.Clear(); }

        internal int ListenerCount { get { return m_Listeners.Count; } }

        protected static void Report(Exception e)
        {
            Debug.LogException(e);
        }

        public override string ToString() { return base.ToString() + " " + GetType().FullName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new object[] { arg0, arg1 });
            foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            InvokePersistent(new object[] { arg0, arg1, arg2 });
            foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            InvokePersistent(new object[] { arg0, arg1, arg2, arg3 });
            foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
        }
    }
}
