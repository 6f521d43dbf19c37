// Stand-in for the Unity engine: MonoBehaviour.Invoke / InvokeRepeating timers.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Invoker
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Clear() { s_Entries.Clear(); }

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (repeat == 0f) repeat = -1f;
            s_Entries.Add(new Entry { Owner = owner, Method = method, Time = UnityEngine.Time.timeAsDouble + time, Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
            {
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) e.Cancelled = true;
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
            {
                if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) return true;
            }
            return false;
        }

        internal static void Run()
        {
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
                if (UnityEngine.Time.timeAsDouble + 1e-6 < e.Time) continue;
                if (!e.Owner.gameObject.activeInHierarchy) continue;
                if (e.Repeat > 0f) e.Time += e.Repeat;
                else e.Cancelled = true;
                MethodInfo m = MonoBehaviour.FindMethod(e.Owner.GetType(), e.Method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    e.Cancelled = true;
                    continue;
                }
                Lifecycle.Invoke(e.Owner, m, null);
            }
            s_Entries.RemoveAll(x => x.Cancelled);
        }
    }
}
