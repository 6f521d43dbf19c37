using Assets.Prefabed.Runtime;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    /// <summary>
    /// Listens to the instantiation of a prefab via the <see cref="PrefabLinkerService" />.
    /// After the parameterized type the component will be fetched from the root of the instantiated prefab.
    /// </summary>
    public abstract class APrefabInstanceSetup<T> : MonoBehaviour, IPrefabLinkListener
        where T : Component
    {
        /// <summary>
        /// Every subclass shares this logger, which is keyed by the listener interface rather than
        /// by the concrete setup type.
        /// </summary>
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(IPrefabLinkListener));
        
        private T componentInstance;

        #region abstract methods

        protected abstract void OnPrefabInstantiated(T component);

        #endregion
        
        public T GetInstance() => componentInstance;
        
        #region callbacks

        /// <summary>
        /// Only the root GameObject of the instance is searched, so a matching component on a child
        /// is not found.
        /// </summary>
        public virtual void OnPrefabInstantiated(GameObject instance)
        {
            componentInstance = instance.GetComponent<T>();
            if (componentInstance != null)
            {
                // The typed hook runs only when the component exists; otherwise GetInstance
                // returns null and an error names the setup, the type and the prefab.
                OnPrefabInstantiated(componentInstance);
            }
            else
            {
                LOGGER.LogError("[{0}] Could not find a component of type '{1}' on the root of the prefab '{2}'!", GetType().Name, typeof(T).Name, instance.name);
            }
        }

        #endregion
    }
}
