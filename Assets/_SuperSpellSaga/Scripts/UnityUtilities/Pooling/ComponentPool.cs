using Assets.GameToolBox.GameUtilities.Pooling.api;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityEngine;

namespace UnityUtilities.Pooling
{
    /// <summary>
    /// Pools instances of a component prefab. New instances are created under Parent. A pooled
    /// instance has every IPoolable in its hierarchy reset, is deactivated (DisableInPool) and is
    /// put back under Parent (Reparent); Get activates it again.
    /// </summary>
    public class ComponentPool<T> : AObjectPool<T> where T : Component
    {
        private readonly T prefab;

        public Transform Parent { get; set; }
        public bool DisableInPool { get; set; }
        public bool Reparent { get; set; }

        public ComponentPool(T prefab, int maxCount) : base(maxCount)
        {
            this.prefab = prefab;
            DisableInPool = true;
            Reparent = true;
        }

        protected override T CreateInstance()
        {
            return Object.Instantiate(prefab, Parent, false);
        }

        protected override void DisposeInstance(T instance)
        {
            if (instance != null)
            {
                Object.Destroy(instance.gameObject);
            }
        }

        protected override void BeforeGet(T instance)
        {
            base.BeforeGet(instance);
            if (DisableInPool)
            {
                instance.gameObject.SetActive(true);
            }
        }

        protected override void BeforePool(T instance)
        {
            // The hierarchy includes the instance itself, so the base call for a poolable T is not
            // made again.
            var list = ListPool<IPoolable>.Get();
            instance.GetComponentsInChildren(true, list);
            foreach (var poolable in list)
            {
                poolable.BeforePool();
            }
            ListPool<IPoolable>.Pool(list);

            if (DisableInPool)
            {
                instance.gameObject.SetActive(false);
            }
            if (Reparent)
            {
                instance.transform.SetParent(Parent, false);
            }
        }

        protected override bool IsValidInstance(T instance)
        {
            return instance != null;
        }
    }
}
