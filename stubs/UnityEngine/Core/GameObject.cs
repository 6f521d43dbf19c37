// Stand-in for the Unity engine: GameObject (components, activation, lookups, messages).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal SceneData m_Scene;
        [NonSerialized] private string m_Tag = "Untagged";
        [NonSerialized] private int m_Layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            if (components == null) return;
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            Transform t = new Transform();
            AttachComponent(t);
            m_Transform = t;
            Engine.RegisterObject(this);
            SceneManager.AddRoot(this, SceneManager.ActiveSceneData);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// This stub stores any integer as the layer. Unity accepts only 0 to 31 and logs an error
        /// for any other value.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool isStatic { get; set; }
        public Scene scene { get { return m_Scene == null ? default(Scene) : m_Scene.Handle; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            if (!m_Destroyed) Lifecycle.RefreshGameObject(this);
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.RegisterObject(c);
        }

        // ---- AddComponent ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentInternal(componentType);
            if (c != null && !(c is Transform) && activeInHierarchy) Lifecycle.RefreshBehaviourTree(c);
            return c;
        }

        [Obsolete("GameObject.AddComponent with string argument has been deprecated. Use GameObject.AddComponent<T>() instead.")]
        public Component AddComponent(string className)
        {
            Type t = Engine.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        internal Component AddComponentInternal(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (componentType.IsAbstract || componentType.IsInterface)
            {
                Debug.LogError("Cannot add component of abstract type " + componentType.Name);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(m_Transform)) ReplaceTransform(componentType);
                return m_Transform;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true))
            {
                foreach (Component existing in m_Components)
                {
                    if (existing.GetType() == componentType)
                    {
                        Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                        return null;
                    }
                }
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (need == null || need.IsAbstract) continue;
                    if (GetComponent(need) == null) AddComponent(need);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            return c;
        }

        internal void ReplaceTransform(Type transformType)
        {
            Transform old = m_Transform;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.CopyFrom(old);
            t.m_GameObject = this;
            int index = m_Components.IndexOf(old);
            m_Components[index] = t;
            m_Transform = t;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = t;
            }
            foreach (Transform child in t.m_Children) child.m_Parent = t;
            old.m_Destroyed = true;
            Engine.UnregisterObject(old);
            Engine.RegisterObject(t);
        }

        // ---- GetComponent family ----

        private static bool Matches(Component c, Type type)
        {
            return !c.m_Destroyed && type.IsInstanceOfType(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (Matches(c, type)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.m_Destroyed) continue;
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type || t.FullName == type) return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && o == null);
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components) if (!c.m_Destroyed && c is T) results.Add((T)(object)c);
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            GetComponents(type, list);
            return list.ToArray();
        }

        public void GetComponents(Type type, List<Component> results)
        {
            results.Clear();
            foreach (Component c in m_Components) if (Matches(c, type)) results.Add(c);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            Component c = GetComponentInChildren(typeof(T), includeInactive);
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component own = GetComponent(type);
            if (own != null) return own;
            foreach (Transform child in m_Transform.m_Children)
            {
                Component c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, typeof(T), includeInactive, delegate(Component c) { results.Add((T)(object)c); });
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(this, type, includeInactive, list.Add);
            return list.ToArray();
        }

        private static void CollectInChildren(GameObject go, Type type, bool includeInactive, Action<Component> add)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components) if (Matches(c, type)) add(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) CollectInChildren(child.m_GameObject, type, includeInactive, add);
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            Component c = GetComponentInParent(typeof(T), includeInactive);
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                Component c = t.m_GameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInParent(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                foreach (Component c in t.m_GameObject.m_Components) if (!c.m_Destroyed && c is T) results.Add((T)(object)c);
            }
        }

        public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                foreach (Component c in t.m_GameObject.m_Components) if (Matches(c, type)) list.Add(c);
            }
            return list.ToArray();
        }

        // ---- Messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Deliver(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent) received |= Deliver(t.m_GameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        private static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            if (!go.activeInHierarchy) return false;
            bool received = Deliver(go, methodName, parameter);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) received |= Broadcast(child.m_GameObject, methodName, parameter);
            return received;
        }

        private static bool Deliver(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || c.m_Destroyed) continue;
                MethodInfo m = MonoBehaviour.FindMethod(mb.GetType(), methodName, 1);
                object[] args = null;
                if (m != null && (value != null || !m.GetParameters()[0].ParameterType.IsValueType)) args = new[] { value };
                else
                {
                    m = MonoBehaviour.FindMethod(mb.GetType(), methodName, 0);
                }
                if (m == null) continue;
                received = true;
                Lifecycle.Invoke(mb, m, args);
            }
            return received;
        }

        // ---- Static lookup ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            foreach (SceneData s in SceneManager.LoadedSceneData())
            {
                foreach (GameObject root in s.roots.ToArray())
                {
                    if (!root.activeInHierarchy) continue;
                    GameObject found = FindIn(root, path, rooted);
                    if (found != null) return found;
                }
            }
            return null;
        }

        private static GameObject FindIn(GameObject go, string path, bool rootedOnly)
        {
            if (!go.activeInHierarchy) return null;
            int slash = path.IndexOf('/');
            string head = slash < 0 ? path : path.Substring(0, slash);
            if (go.name == head)
            {
                if (slash < 0) return go;
                Transform t = go.m_Transform.Find(path.Substring(slash + 1));
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            if (rootedOnly) return null;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindIn(child.m_GameObject, path, false);
                if (found != null) return found;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in FindGameObjectsWithTag(tag)) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, and FindGameObjectWithTag returns
        /// null for it. Unity throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Object o in Engine.EnumerateObjects(typeof(GameObject), false))
            {
                GameObject go = (GameObject)o;
                if (go.m_Tag == tag) list.Add(go);
            }
            return list.ToArray();
        }

        /// <summary>
        /// This stub adds only an empty MeshFilter and a MeshRenderer. Unity also assigns the
        /// primitive's mesh and default material, and adds the matching collider (for example, a
        /// BoxCollider for a cube).
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }
}
