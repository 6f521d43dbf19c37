/*
 * Keeps one component pool of destruction visualizers per mana type. The pools are built in Start
 * from the serialized prefabs, using the match's grid size read from the global match
 * configuration. Get hands out an instance reparented under this object at unit scale, and Pool
 * returns an instance to the pool that matches its ManaType.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    public class EntryDestructionVisualsProvider : MonoBehaviour
    {
        [SerializeField]
        private EntryDestructionVisualizer[] prefabs;


        private Dictionary<ManaDefinition, UnityUtilities.Pooling.ComponentPool<EntryDestructionVisualizer>> pools;


        private void Start()
        {
            pools = new Dictionary<ManaDefinition, UnityUtilities.Pooling.ComponentPool<EntryDestructionVisualizer>>(prefabs.Length);

            int gridSize = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.IMatchConfigurationModel>().GameMode.GridConfiguration.GridSize;
            foreach (EntryDestructionVisualizer prefab in prefabs)
            {
                UnityUtilities.Pooling.ComponentPool<EntryDestructionVisualizer> pool = new UnityUtilities.Pooling.ComponentPool<EntryDestructionVisualizer>(prefab, gridSize)
                {
                    Parent = transform
                };
                pool.FillPool(3);

                // Pools are keyed by the prefab's mana type, so two prefabs with the same type
                // make Dictionary.Add throw.
                pools.Add(prefab.ManaType, pool);
            }
        }

        public EntryDestructionVisualizer Get(ManaDefinition manaType)
        {
            if (!pools.TryGetValue(manaType, out UnityUtilities.Pooling.ComponentPool<EntryDestructionVisualizer> pool))
            {
                // A mana type with no prefab yields null, so callers must check the result.
                return null;
            }

            EntryDestructionVisualizer visualizer = pool.Get();
            visualizer.transform.SetParent(transform, false);
            visualizer.transform.localScale = Vector3.one;
            return visualizer;
        }

        public void Pool(EntryDestructionVisualizer instance)
        {
            // An instance whose ManaType has no pool makes the dictionary indexer throw
            // KeyNotFoundException.
            pools[instance.ManaType].Pool(instance);
        }
    }
}
