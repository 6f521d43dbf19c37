// Stand-in for the Unity engine: lifecycle messages (Awake, OnEnable, OnDisable, OnDestroy...) found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
            public MethodInfo OnApplicationPause, OnApplicationFocus, OnApplicationQuit;
            public MethodInfo OnBeforeTransformParentChanged, OnTransformParentChanged, OnTransformChildrenChanged, OnRectTransformDimensionsChange;
        }

        private static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();
        private static readonly Type[] s_NoArgs = new Type[0];
        private static readonly Type[] s_BoolArg = new[] { typeof(bool) };

        internal static Messages For(Type type)
        {
            Messages m;
            if (s_Cache.TryGetValue(type, out m)) return m;
            m = new Messages
            {
                Awake = Find(type, "Awake", s_NoArgs),
                OnEnable = Find(type, "OnEnable", s_NoArgs),
                Start = Find(type, "Start", s_NoArgs),
                Update = Find(type, "Update", s_NoArgs),
                LateUpdate = Find(type, "LateUpdate", s_NoArgs),
                FixedUpdate = Find(type, "FixedUpdate", s_NoArgs),
                OnDisable = Find(type, "OnDisable", s_NoArgs),
                OnDestroy = Find(type, "OnDestroy", s_NoArgs),
                OnApplicationPause = Find(type, "OnApplicationPause", s_BoolArg),
                OnApplicationFocus = Find(type, "OnApplicationFocus", s_BoolArg),
                OnApplicationQuit = Find(type, "OnApplicationQuit", s_NoArgs),
                OnBeforeTransformParentChanged = Find(type, "OnBeforeTransformParentChanged", s_NoArgs),
                OnTransformParentChanged = Find(type, "OnTransformParentChanged", s_NoArgs),
                OnTransformChildrenChanged = Find(type, "OnTransformChildrenChanged", s_NoArgs),
                OnRectTransformDimensionsChange = Find(type, "OnRectTransformDimensionsChange", s_NoArgs),
            };
            s_Cache[type] = m;
            return m;
        }

        private static MethodInfo Find(Type type, string name, Type[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Behaviour) && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null && !m.IsAbstract && !m.ContainsGenericParameters) return m;
            }
            return null;
        }

        internal static object Invoke(Object target, MethodInfo method, object[] args)
        {
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return null;
        }

        // ---- Transform messages (sent to the scripts of active objects) ----

        internal static void Send(GameObject go, Func<Messages, MethodInfo> pick, bool recurse)
        {
            if (ReferenceEquals(go, null) || go.m_Destroyed || go.m_Destroying) return;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed || !mb.m_Awoken) continue;
                    MethodInfo m = pick(For(mb.GetType()));
                    if (m != null) Invoke(mb, m, null);
                }
            }
            if (!recurse) return;
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Send(child.m_GameObject, pick, true);
        }

        // ---- Activation ----

        internal static void RefreshGameObject(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.m_Destroyed) return;
                RefreshBehaviour(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (go.m_Destroyed) return;
                if (!child.m_GameObject.m_Destroyed) RefreshGameObject(child.m_GameObject);
            }
        }

        // Used by AddComponent: the component just added (and the ones it required) get their messages.
        internal static void RefreshBehaviourTree(Component c)
        {
            GameObject go = c.m_GameObject;
            foreach (Component other in go.m_Components.ToArray())
            {
                Behaviour b = other as Behaviour;
                if (b != null && !b.m_Awoken) RefreshBehaviour(b);
            }
            RefreshBehaviour(c);
        }

        internal static void RefreshBehaviour(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.m_Destroyed) return;
            GameObject go = b.m_GameObject;
            if (ReferenceEquals(go, null)) return;
            bool goActive = go.activeInHierarchy;
            MonoBehaviour mb = b as MonoBehaviour;
            if (goActive && !b.m_Awoken)
            {
                b.m_Awoken = true;
                if (mb != null)
                {
                    Invoke(mb, For(mb.GetType()).Awake, null);
                    if (b.m_Destroyed) return;
                    goActive = go.activeInHierarchy;
                }
            }
            bool shouldEnable = goActive && b.EnabledFlag && !b.m_Destroyed && !b.m_DestroyPending;
            if (shouldEnable && !b.m_EnabledState)
            {
                b.m_EnabledState = true;
                if (mb != null) Invoke(mb, For(mb.GetType()).OnEnable, null);
            }
            else if (!shouldEnable && b.m_EnabledState)
            {
                b.m_EnabledState = false;
                if (mb != null) Invoke(mb, For(mb.GetType()).OnDisable, null);
            }
            if (mb != null && !goActive) Coroutines.StopAll(mb);
        }

        internal static void StartScriptableObject(ScriptableObject so)
        {
            Messages m = For(so.GetType());
            Invoke(so, m.Awake, null);
            if (so.m_Destroyed) return;
            so.m_EnabledState = true;
            Invoke(so, m.OnEnable, null);
        }

        // ---- Destruction ----

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNullOrDestroyed(obj) || obj.m_Destroying) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            Transform t = obj as Transform;
            if (t != null)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                obj.m_DestroyPending = false;
                return;
            }
            Component c = obj as Component;
            if (c != null) { DestroyComponent(c); return; }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null)
            {
                Messages m = For(so.GetType());
                so.m_Destroying = true;
                if (so.m_EnabledState)
                {
                    so.m_EnabledState = false;
                    Invoke(so, m.OnDisable, null);
                }
                Invoke(so, m.OnDestroy, null);
            }
            obj.m_Destroyed = true;
            Engine.UnregisterObject(obj);
        }

        private static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            MonoBehaviour mb = c as MonoBehaviour;
            if (b != null && b.m_EnabledState)
            {
                b.m_EnabledState = false;
                if (mb != null) Invoke(mb, For(mb.GetType()).OnDisable, null);
            }
            c.m_Destroying = true;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                Invoker.Cancel(mb, null);
                if (mb.m_Awoken) Invoke(mb, For(mb.GetType()).OnDestroy, null);
            }
            c.m_Destroyed = true;
            if (!ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Components.Remove(c);
            Engine.UnregisterObject(c);
        }

        private static void DestroyGameObject(GameObject go)
        {
            // Disable the whole hierarchy first, then destroy children before their parent.
            DisableTree(go);
            DestroyTree(go);
            Transform t = go.m_Transform;
            Transform parent = t.m_Parent;
            if (parent != null) parent.m_Children.Remove(t);
            else if (go.m_Scene != null) go.m_Scene.roots.Remove(go);
            t.m_Parent = null;
            if (parent != null) Send(parent.m_GameObject, m => m.OnTransformChildrenChanged, false);
        }

        private static void DisableTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || !b.m_EnabledState || b.m_Destroyed) continue;
                b.m_EnabledState = false;
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null) Invoke(mb, For(mb.GetType()).OnDisable, null);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DisableTree(child.m_GameObject);
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.m_Destroyed || go.m_Destroying) return;
            go.m_Destroying = true;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && !mb.m_Destroying)
                {
                    mb.m_Destroying = true;
                    Coroutines.StopAll(mb);
                    Invoker.Cancel(mb, null);
                    if (mb.m_Awoken) Invoke(mb, For(mb.GetType()).OnDestroy, null);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components.ToArray())
            {
                c.m_Destroyed = true;
                Engine.UnregisterObject(c);
            }
            Engine.UnregisterObject(go);
        }
    }
}
