// Stand-in for the Unity engine: Object (base of all engine objects; destroyed objects compare equal to null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int s_NextInstanceId;

        [NonSerialized] private readonly int m_InstanceID;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal bool m_DestroyPending;
        [NonSerialized] internal bool m_Destroying;
        [NonSerialized] private string m_Name = string.Empty;
        [NonSerialized] private HideFlags m_HideFlags;

        public Object()
        {
            m_InstanceID = --s_NextInstanceId;
        }

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.m_GameObject, null)) return c.m_GameObject.m_Name;
                return m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.m_GameObject, null)) { c.m_GameObject.m_Name = value; return; }
                m_Name = value;
            }
        }

        public HideFlags hideFlags { get { return m_HideFlags; } set { m_HideFlags = value; } }

        public int GetInstanceID() { return m_InstanceID; }

        internal static bool IsNullOrDestroyed(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
            if (xNull && yNull) return true;
            if (yNull) return x.m_Destroyed;
            if (xNull) return y.m_Destroyed;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNullOrDestroyed(exists); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return this == o;
        }

        public override int GetHashCode() { return m_InstanceID; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Copy made by Instantiate for objects that are neither GameObjects, components nor ScriptableObjects.
        internal virtual Object CloneForInstantiate()
        {
            Object copy = (Object)MemberwiseClone();
            copy.ResetIdentity();
            return copy;
        }

        internal void ResetIdentity()
        {
            System.Reflection.FieldInfo f = typeof(Object).GetField("m_InstanceID", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            f.SetValue(this, --s_NextInstanceId);
            m_Destroyed = false;
            m_DestroyPending = false;
            m_Destroying = false;
        }

        // ---- Destruction ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNullOrDestroyed(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// allowDestroyingAssets is ignored and every object is destroyed at once; Unity refuses to
        /// destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNullOrDestroyed(obj)) return;
            Lifecycle.DestroyNow(obj);
        }

        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNullOrDestroyed(target)) return;
            GameObject go = target as GameObject;
            if (go == null)
            {
                Component c = target as Component;
                if (c != null) go = c.gameObject;
            }
            if (go == null) return;
            GameObject root = go.transform.root.gameObject;
            if (!ReferenceEquals(go, root))
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            UnityEngine.SceneManagement.SceneManager.MoveToDontDestroyOnLoad(root);
        }

        // ---- Instantiation ----

        public static Object Instantiate(Object original)
        {
            CheckNull(original);
            return Cloner.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            CheckNull(original);
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            CheckNull(original);
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            CheckNull(original);
            return Cloner.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        private static void CheckNull(Object original)
        {
            if (IsNullOrDestroyed(original)) throw new ArgumentException("The Object you want to instantiate is null.");
        }

        // ---- Lookup ----

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T), false); }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)FindObjectOfType(typeof(T), includeInactive); }
        public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in Engine.EnumerateObjects(type, includeInactive)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.EnumerateObjects(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type) { return FindObjectsOfType(type, false); }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            foreach (Object o in Engine.EnumerateObjects(type, includeInactive)) list.Add(o);
            return list.ToArray();
        }
    }
}
