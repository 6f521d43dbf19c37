/*
 * Pools copies of a prefab under an optional container transform. Get activates an instance.
 * Pooling notifies its IPoolable components, deactivates it and moves it back under the container.
 * DisposeInstance destroys it with Object.Destroy instead of the base disposal.
 */
using Assets.GameToolBox.GameUtilities.Pooling.api;
using UnityEngine;

namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    public class GameObjectPool : AObjectPool<GameObject>
    {
        public readonly GameObject Prefab;
        private readonly Transform poolContainer;



        public GameObjectPool(int capacity, GameObject prefab, Transform poolContainer) : base(capacity)
        {
            this.Prefab = prefab;
            this.poolContainer = poolContainer;
        }

        /// <summary>
        /// Without a container, instances are created and pooled with no parent.
        /// </summary>
        public GameObjectPool(int capacity, GameObject prefab) : this(capacity, prefab, default)
        {
        }



        protected override GameObject CreateInstance()
        {
            return Object.Instantiate(this.Prefab, this.poolContainer, false);
        }

        protected override void DisposeInstance(GameObject instance)
        {
            Object.Destroy(instance);
        }

        protected override void BeforeGet(GameObject instance)
        {
            base.BeforeGet(instance);
            instance.SetActive(true);
        }

        protected override void BeforePool(GameObject instance)
        {
            base.BeforePool(instance);

            // Inactive children are included, so disabled components also get their BeforePool
            // hook. The borrowed list goes back to the list pool afterwards.
            var list = ListPool<IPoolable>.Get();
            instance.GetComponentsInChildren(true, list);

            foreach (var poolable in list)
            {
                poolable.BeforePool();
            }

            ListPool<IPoolable>.Pool(list);

            instance.SetActive(false);
            instance.transform.SetParent(this.poolContainer, false);
        }
    }
}
