using UnityEngine;

namespace UnityUtilities.Common
{
    /// <summary>
    /// Gives access to the one instance of a component: the first one found in the loaded scenes,
    /// or else a new one on its own game object.
    /// </summary>
    public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }

                if (instance == null)
                {
                    // Created inactive so the instance is known before its Awake runs.
                    var holder = new GameObject(typeof(T).Name);
                    holder.SetActive(false);
                    instance = holder.AddComponent<T>();
                    holder.SetActive(true);
                }

                return instance;
            }
        }
    }
}
