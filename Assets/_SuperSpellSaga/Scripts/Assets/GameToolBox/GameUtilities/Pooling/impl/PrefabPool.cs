using System.Collections.Generic;
using UnityEngine;

namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    /// <summary>
    /// One pool per prefab. Instances made by a pool carry a PoolableComponent with the id of
    /// their prefab, so Pool finds the pool an instance belongs to. Getting from a prefab without
    /// a pool creates one with the default capacity; pooling an instance that belongs to no pool
    /// destroys it. Pooled instances wait inactive under a shared container that survives scene
    /// loads.
    /// </summary>
    public static class PrefabPool
    {
        private const int DEFAULT_CAPACITY = 10;

        private static readonly Dictionary<int, GameObjectPool> pools = new Dictionary<int, GameObjectPool>();
        private static Transform container;

        /// <summary>
        /// Creates the pool of the prefab if needed, sets its capacity and fills it up to the
        /// given amount.
        /// </summary>
        public static void InitializePool(GameObject prefab, int instanceAmount, int capacity)
        {
            var pool = GetOrCreatePool(prefab);
            pool.SetCapacity(capacity);
            pool.FillPool(instanceAmount);
        }

        public static bool HasPool(GameObject prefab)
        {
            return pools.ContainsKey(prefab.GetInstanceID());
        }

        public static bool HasPool<T>(T prefab) where T : Component
        {
            return HasPool(prefab.gameObject);
        }

        /// <summary>
        /// 0 when the prefab has no pool.
        /// </summary>
        public static int GetPooledInstanceCount(GameObject prefab)
        {
            GameObjectPool pool;
            return pools.TryGetValue(prefab.GetInstanceID(), out pool) ? pool.PooledCount : 0;
        }

        public static GameObject Get(GameObject prefab)
        {
            return GetOrCreatePool(prefab).Get();
        }

        public static T Get<T>(T prefab) where T : Component
        {
            return Get(prefab.gameObject).GetComponent<T>();
        }

        public static void Pool(GameObject instance)
        {
            var poolable = instance.GetComponent<PoolableComponent>();
            GameObjectPool pool;
            if (poolable != null && pools.TryGetValue(poolable.PrefabId, out pool))
            {
                pool.Pool(instance);
            }
            else
            {
                Object.Destroy(instance);
            }
        }

        public static void Pool(Component instance)
        {
            Pool(instance.gameObject);
        }

        private static GameObjectPool GetOrCreatePool(GameObject prefab)
        {
            var prefabId = prefab.GetInstanceID();
            GameObjectPool pool;
            if (!pools.TryGetValue(prefabId, out pool))
            {
                pool = new PrefabInstancePool(DEFAULT_CAPACITY, prefab, prefabId, GetContainer());
                pools.Add(prefabId, pool);
            }
            return pool;
        }

        private static Transform GetContainer()
        {
            if (container == null)
            {
                var containerObject = new GameObject("PrefabPool");
                Object.DontDestroyOnLoad(containerObject);
                container = containerObject.transform;
            }
            return container;
        }

        /// <summary>
        /// Marks each new instance with the id of its prefab.
        /// </summary>
        private class PrefabInstancePool : GameObjectPool
        {
            private readonly int prefabId;

            public PrefabInstancePool(int capacity, GameObject prefab, int prefabId, Transform poolContainer) : base(capacity, prefab, poolContainer)
            {
                this.prefabId = prefabId;
            }

            protected override GameObject CreateInstance()
            {
                var instance = base.CreateInstance();
                var poolable = instance.GetComponent<PoolableComponent>();
                if (poolable == null)
                {
                    poolable = instance.AddComponent<PoolableComponent>();
                }
                poolable.SetPrefabId(prefabId);
                return instance;
            }
        }
    }
}
