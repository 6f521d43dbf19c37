using UnityEngine;

namespace Assets.Prefabed.Runtime
{
    /// <summary>
    /// Instantiates a prefab like Object.Instantiate and then tells every
    /// <see cref="IPrefabLinkListener" /> inside the new instance (inactive ones too) that its
    /// linked prefab instance now exists. Each listener is handed the game object it sits on,
    /// which is the root of the linked prefab instance it sets up.
    /// </summary>
    public static class PrefabInstantiator
    {
        public static T Instantiate<T>(T prefab) where T : Component
        {
            return NotifyListeners(Object.Instantiate(prefab));
        }

        /// <summary>
        /// Like Object.Instantiate with a parent, the world position is not kept.
        /// </summary>
        public static T Instantiate<T>(T prefab, Transform parent) where T : Component
        {
            return NotifyListeners(Object.Instantiate(prefab, parent));
        }

        public static T Instantiate<T>(T prefab, Transform parent, bool worldPositionStays) where T : Component
        {
            return NotifyListeners(Object.Instantiate(prefab, parent, worldPositionStays));
        }

        private static T NotifyListeners<T>(T instance) where T : Component
        {
            foreach (IPrefabLinkListener listener in instance.GetComponentsInChildren<IPrefabLinkListener>(true))
            {
                listener.OnPrefabInstantiated(((Component)listener).gameObject);
            }

            return instance;
        }
    }
}
