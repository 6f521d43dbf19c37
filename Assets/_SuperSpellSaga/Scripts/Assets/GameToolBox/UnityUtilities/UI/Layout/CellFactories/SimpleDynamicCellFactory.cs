/*
 * Serves the single serialized prefab for every data item, takes renderers from a component pool
 * and returns released renderers to it. The pool is built in Awake, so creating or releasing cells
 * before Awake has run finds no pool.
 */
namespace Assets.GameToolBox.UnityUtilities.UI.Layout.CellFactories
{
    using Renderers;
    using UnityEngine;
    using global::UnityUtilities.Pooling;

    public class SimpleDynamicCellFactory : DynamicCellFactory
    {
        [SerializeField]
        private DynamicCellRenderer prefab;

        [SerializeField]
        private int poolCapacity = 25;

        private ComponentPool<DynamicCellRenderer> pool;

        private void Awake()
        {
            pool = new ComponentPool<DynamicCellRenderer>(prefab, poolCapacity)
            {
                Parent = transform,
            };
        }

        public override DynamicCellRenderer GetCellPrefab(object data)
        {
            return prefab;
        }

        protected override DynamicCellRenderer CreateRenderer(object data)
        {
            return pool.Get();
        }

        protected override void ReleaseRenderer(DynamicCellRenderer renderer)
        {
            pool.Pool(renderer);
        }
    }
}
