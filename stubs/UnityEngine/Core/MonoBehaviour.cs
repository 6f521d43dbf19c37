// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> m_Coroutines;
        [NonSerialized] private bool m_UseGUILayout = true;

        public bool useGUILayout { get { return m_UseGUILayout; } set { m_UseGUILayout = value; } }
        public bool runInEditMode { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || ReferenceEquals(m_GameObject, null) || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, value == null ? null : new object[] { value });
            if (m_Destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        [Obsolete("StartCoroutine_Auto has been deprecated. Use StartCoroutine instead")]
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void StopCoroutine(IEnumerator routine) { if (routine != null) Coroutines.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(this, routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        public void Invoke(string methodName, float time) { Invoker.Add(this, methodName, time, -1f); }
        /// <summary>
        /// repeatRate is not checked here, and a negative rate becomes a single call in
        /// Invoker.Run; Unity throws a UnityException for a rate that is not zero but is at most
        /// 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invoker.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invoker.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invoker.Cancel(this, methodName); }
        public bool IsInvoking() { return Invoker.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Invoker.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount) return m;
                }
            }
            return null;
        }
    }
}
