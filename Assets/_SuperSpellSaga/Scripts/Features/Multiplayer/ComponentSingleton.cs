/*
 * Gives one shared instance of a component type T: Get reuses the cached instance, else finds one
 * in the loaded scenes, else creates a new GameObject holding T. Ensure sets the DontDestroyOnLoad
 * flag before calling Get, and Dispose destroys the instance's GameObject.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public static class ComponentSingleton<T> where T : Component
    {
        private static T instance;

        public static bool DontDestroyOnLoad { get; set; }

        public static T Get()
        {
            // Unity's overloaded == also treats a destroyed component as null, so after the object
            // is destroyed the next Get looks it up or creates it again.
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();

                if (instance == null)
                {
                    instance = new GameObject("[" + typeof(T).Name + "]").AddComponent<T>();
                }

                // The flag only takes effect when an instance is first found or created; setting
                // it later leaves an already cached instance as it is.
                if (DontDestroyOnLoad)
                {
                    Object.DontDestroyOnLoad(instance.gameObject);
                }
            }

            return instance;
        }

        public static void Dispose()
        {
            if (instance != null)
            {
                Object.Destroy(instance.gameObject);
            }
        }

        public static void Ensure(bool dontDestroyOnLoad)
        {
            DontDestroyOnLoad = dontDestroyOnLoad;
            Get();
        }
    }
}
