// Stand-in for the Unity engine: the player loop (frames, Start/Update/LateUpdate, coroutines, deferred destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<Object> s_Objects = new List<Object>();
        private static readonly HashSet<Object> s_ObjectSet = new HashSet<Object>(ReferenceComparer.Instance);
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> s_DelayedDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<string, Type> s_TypeCache = new Dictionary<string, Type>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>In the background (Pause): no frame runs the game's scripts until Resume.</summary>
        public static bool Paused { get; private set; }

        // ---- Public player loop ----

        public static void Frame(float deltaTime = 1f / 60f)
        {
            if (Paused) return;
            Time.Advance(deltaTime);
            Input.NextFrame();

            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
            {
                KeyValuePair<Object, double> entry = s_DelayedDestroy[i];
                if (Time.timeAsDouble + 1e-6 >= entry.Value)
                {
                    s_DelayedDestroy.RemoveAt(i);
                    if (!Object.IsNullOrDestroyed(entry.Key)) ScheduleDestroy(entry.Key, 0f);
                }
            }

            SceneManager.ProcessAsyncOperations();
            AsyncOperation.ProcessNextFrame();

            MonoBehaviour[] behaviours = LiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Destroyed || !mb.m_EnabledState || mb.m_Started) continue;
                mb.m_Started = true;
                object result = Lifecycle.Invoke(mb, Lifecycle.For(mb.GetType()).Start, null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, routine, "Start");
            }

            // FixedUpdate runs exactly once per call here, using whatever deltaTime was passed.
            // Unity instead runs it zero or more times per frame, on its fixed timestep.
            RunMessage(behaviours, m => m.FixedUpdate);
            RunMessage(behaviours, m => m.Update);
            Invoker.Run();
            Coroutines.Run(false);
            Animator.UpdateAll();
            Animation.UpdateAll();
            RunMessage(LiveBehaviours(), m => m.LateUpdate);
            Coroutines.Run(true);
            ProcessPendingDestroys();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) continue;
                Lifecycle.Invoke(mb, Lifecycle.For(mb.GetType()).OnApplicationQuit, null);
            }
            Application.RaiseQuitting();
        }

        /// <summary>
        /// The app goes to the background, as when the user leaves it: focus is lost, then the pause
        /// message goes out, and frames stop.
        /// </summary>
        public static void Pause()
        {
            if (Paused) return;
            SendApplicationFocus(false);
            SendApplicationPause(true);
            Paused = true;
        }

        /// <summary>The app comes back to the foreground: frames go on, the pause ends, then focus comes back.</summary>
        public static void Resume()
        {
            if (!Paused) return;
            Paused = false;
            SendApplicationPause(false);
            SendApplicationFocus(true);
        }

        public static void SendApplicationPause(bool paused)
        {
            object[] args = { paused };
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) continue;
                Lifecycle.Invoke(mb, Lifecycle.For(mb.GetType()).OnApplicationPause, args);
            }
        }

        public static void SendApplicationFocus(bool focused)
        {
            object[] args = { focused };
            Application.RaiseFocusChanged(focused);
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) continue;
                Lifecycle.Invoke(mb, Lifecycle.For(mb.GetType()).OnApplicationFocus, args);
            }
        }

        public static void Reset()
        {
            foreach (GameObject root in SceneManager.AllRoots()) Lifecycle.DestroyNow(root);
            foreach (Object o in s_Objects.ToArray())
            {
                if (!o.m_Destroyed && !(o is Component) && !(o is GameObject)) Lifecycle.DestroyNow(o);
            }
            foreach (Object o in s_Objects.ToArray())
            {
                if (!o.m_Destroyed) Lifecycle.DestroyNow(o);
            }
            s_Objects.Clear();
            s_ObjectSet.Clear();
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
            Coroutines.Clear();
            AsyncOperation.ClearPending();
            Invoker.Clear();
            SceneManager.ResetScenes();
            Time.ResetTime();
            PlayerPrefs.ResetAll();
            QuitRequested = false;
            Paused = false;
            Input.ResetKeys();
            Application.isFocused = true;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        // ---- Internals ----

        private static MonoBehaviour[] LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Object o in s_Objects)
            {
                MonoBehaviour mb = o as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed) list.Add(mb);
            }
            return list.ToArray();
        }

        private static void RunMessage(MonoBehaviour[] behaviours, Func<Lifecycle.Messages, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Destroyed || !mb.m_EnabledState || !mb.m_Started) continue;
                MethodInfo m = pick(Lifecycle.For(mb.GetType()));
                if (m != null) Lifecycle.Invoke(mb, m, null);
            }
        }

        // The objects of a registry that are not destroyed (the destroyed ones leave it), as a copy to walk.
        internal static T[] Alive<T>(List<T> registry) where T : Object
        {
            lock (registry)
            {
                registry.RemoveAll(o => o.m_Destroyed);
                return registry.ToArray();
            }
        }

        internal static void RegisterObject(Object o)
        {
            if (s_ObjectSet.Add(o)) s_Objects.Add(o);
        }

        internal static void UnregisterObject(Object o)
        {
            if (s_ObjectSet.Remove(o)) s_Objects.Remove(o);
        }

        internal static IEnumerable<Object> EnumerateObjects(Type type, bool includeInactive)
        {
            foreach (Object o in s_Objects.ToArray())
            {
                if (o.m_Destroyed || !type.IsInstanceOfType(o)) continue;
                Component c = o as Component;
                if (c != null)
                {
                    if (ReferenceEquals(c.m_GameObject, null)) continue;
                    if (!includeInactive && !c.m_GameObject.activeInHierarchy) continue;
                }
                GameObject go = o as GameObject;
                if (go != null && !includeInactive && !go.activeInHierarchy) continue;
                yield return o;
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                s_DelayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
                return;
            }
            if (obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            s_PendingDestroy.Add(obj);
        }

        internal static void ProcessPendingDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch) Lifecycle.DestroyNow(o);
            }
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (s_TypeCache.TryGetValue(name, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t != null && (t.FullName == name || t.Name == name)) { found = t; break; }
                }
                if (found != null) break;
            }
            s_TypeCache[name] = found;
            return found;
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object x, Object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(Object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
        }
    }
}
