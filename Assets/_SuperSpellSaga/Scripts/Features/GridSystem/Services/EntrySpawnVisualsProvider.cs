/*
 * Keeps a pool of spawn visualizers parented under this object, sized from the match grid
 * configuration, and hands instances out and takes them back for reuse.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Pooling;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services
{
    public class EntrySpawnVisualsProvider : MonoBehaviour
    {
        [SerializeField]
        private EntrySpawnVisualizer prefab;

        private ComponentPool<EntrySpawnVisualizer> pool;

        private void Start()
        {
            // Capacity is the configured grid size, one visualizer per grid slot; the pool stays
            // null until Start runs, so GetSpawner or Pool called earlier would fail.
            int capacity = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.GridConfiguration.GridSize;
            pool = new ComponentPool<EntrySpawnVisualizer>(prefab, capacity)
            {
                Parent = transform
            };
        }

        public EntrySpawnVisualizer GetSpawner()
        {
            return pool.Get();
        }

        public void Pool(EntrySpawnVisualizer instance)
        {
            // Null instances are ignored rather than passed to the pool.
            if (instance == null)
                return;

            pool.Pool(instance);
        }
    }
}
