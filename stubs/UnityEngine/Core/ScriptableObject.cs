// Stand-in for the Unity engine: ScriptableObject (data assets; CreateInstance runs Awake and OnEnable).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        [NonSerialized] internal bool m_EnabledState;

        public ScriptableObject() { }

        public static ScriptableObject CreateInstance(string className)
        {
            Type t = Engine.FindType(className);
            if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t))
            {
                Debug.LogWarning("Instance of " + className + " couldn't be created because there is no script with that name.");
                return null;
            }
            return CreateInstance(t);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogWarning("Instance of " + (type == null ? "null" : type.Name) + " couldn't be created because it is not a concrete ScriptableObject.");
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.RegisterObject(so);
            Lifecycle.StartScriptableObject(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        /// <summary>
        /// Does nothing in this stub; in Unity it marks the object dirty so the editor saves its
        /// changes.
        /// </summary>
        public void SetDirty() { }
    }
}
