/*
 * Holds a prefab id assigned from outside and hands its own GameObject to PrefabPool.Pool; the id
 * is zero until SetPrefabId runs.
 */
using UnityEngine;

namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    public sealed class PoolableComponent : MonoBehaviour
    {
        private int prefabId;
        public int PrefabId { get { return this.prefabId; } }

        public void SetPrefabId(int prefabId)
        {
            this.prefabId = prefabId;
        }

        public void Pool()
        {
            PrefabPool.Pool(this.gameObject);
        }
    }
}
