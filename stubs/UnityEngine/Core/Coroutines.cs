// Stand-in for the Unity engine: coroutines and yield instructions, stepped by the stand-in player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines keeps one list of running coroutines, and each coroutine keeps a stack of
    /// enumerators so that a yielded IEnumerator runs nested inside it. Start runs a routine up to
    /// its first yield at once, and Step records what the top enumerator yielded in m_Waiting. Each
    /// call to Run resumes the coroutines that IsReady passes, and the endOfFrame flag decides
    /// whether only WaitForEndOfFrame waits count. Coroutines whose owner is destroyed or whose
    /// object is inactive are finished. When a coroutine completes, those waiting on it go on in
    /// the same frame.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal double m_ResumeTime;
        internal int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitUntilTime = -1f;
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait) m_WaitUntilTime = -1f;
                return wait;
            }
        }

        public override void Reset() { m_WaitUntilTime = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static readonly object s_NextFrame = new object();

        internal static void Clear() { s_Running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            if (owner.m_Coroutines == null) owner.m_Coroutines = new List<Coroutine>();
            owner.m_Coroutines.Add(c);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.m_Coroutines == null) return;
            foreach (Coroutine c in owner.m_Coroutines.ToArray())
            {
                if (ReferenceEquals(c.m_Routine, routine)) Finish(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (ReferenceEquals(routine.m_Owner, owner)) Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            if (owner.m_Coroutines == null) return;
            foreach (Coroutine c in owner.m_Coroutines.ToArray())
            {
                if (c.m_MethodName == methodName) Finish(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_Coroutines == null) return;
            foreach (Coroutine c in owner.m_Coroutines.ToArray()) Finish(c);
        }

        private static void Finish(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            c.m_Waiting = null;
            if (c.m_Owner.m_Coroutines != null) c.m_Owner.m_Coroutines.Remove(c);
            s_Running.Remove(c);
        }

        // Runs the coroutine until its next yield and records what it waits for.
        private static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                c.m_YieldFrame = Time.frameCount;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        ResumeWaiters(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is Coroutine))
                {
                    if (y is CustomYieldInstruction)
                    {
                        if (!((CustomYieldInstruction)y).keepWaiting) continue;
                        c.m_Waiting = y;
                        return;
                    }
                    c.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                WaitForSeconds wfs = y as WaitForSeconds;
                if (wfs != null)
                {
                    c.m_Waiting = wfs;
                    c.m_ResumeTime = Time.timeAsDouble + wfs.m_Seconds;
                    return;
                }
                Coroutine inner = y as Coroutine;
                if (inner != null && inner.m_Done) { c.m_Waiting = s_NextFrame; return; }
                c.m_Waiting = y ?? s_NextFrame;
                return;
            }
        }

        // A coroutine waiting on one that has just finished goes on in the same frame; one waiting on an
        // async operation goes on as it completes (a loaded scene's objects have woken, not yet started).
        internal static void ResumeWaiters(object finished)
        {
            foreach (Coroutine w in s_Running.ToArray())
            {
                if (w.m_Done || !ReferenceEquals(w.m_Waiting, finished)) continue;
                MonoBehaviour owner = w.m_Owner;
                if (owner.m_Destroyed || ReferenceEquals(owner.m_GameObject, null) || !owner.m_GameObject.activeInHierarchy) continue;
                w.m_Waiting = null;
                Step(w);
            }
        }

        private static bool IsReady(Coroutine c, bool endOfFrame)
        {
            object w = c.m_Waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (Time.frameCount <= c.m_YieldFrame) return false;
            if (w is WaitForSeconds) return Time.timeAsDouble >= c.m_ResumeTime - 1e-6;
            CustomYieldInstruction cyi = w as CustomYieldInstruction;
            if (cyi != null)
            {
                try { return !cyi.keepWaiting; }
                catch (Exception e) { Debug.LogException(e, c.m_Owner); Finish(c); return false; }
            }
            Coroutine inner = w as Coroutine;
            if (inner != null) return inner.m_Done;
            AsyncOperation op = w as AsyncOperation;
            if (op != null) return op.isDone;
            return true;
        }

        internal static void Run(bool endOfFrame)
        {
            if (s_Running.Count == 0) return;
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done) continue;
                MonoBehaviour owner = c.m_Owner;
                if (owner.m_Destroyed || ReferenceEquals(owner.m_GameObject, null) || !owner.m_GameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (!IsReady(c, endOfFrame)) continue;
                c.m_Waiting = null;
                Step(c);
            }
        }
    }
}
