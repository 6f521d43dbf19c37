/*
 * Keeps one ComponentPool of entry visualizers for each of the spell, mana and token attachment
 * types, built in Awake. Visualizers are handed out and taken back by looking up the runtime type
 * of an entry's attachment. Get picks the pool from the given entry and resets the scale. Pool
 * resets the animator and returns the visualizer to the pool matching its current GridEntry, so
 * that entry must still be set when it is pooled.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using UnityEngine;
using UnityUtilities.Pooling;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public class GridEntryVisualizerPool : MonoBehaviour
    {
        #region Inspector Variables

        [SerializeField]
        private AGridEntryVisualizer spellEntryPrefab;
        [SerializeField]
        private AGridEntryVisualizer manaEntryPrefab;
        [SerializeField]
        private AGridEntryVisualizer tokenEntryPrefab;

        #endregion

        #region Private Variables

        /// <summary>
        /// Keyed by exact runtime type, so an attachment subclass that is not registered in Awake
        /// finds no pool.
        /// </summary>
        private Dictionary<Type, ComponentPool<AGridEntryVisualizer>> poolLookUp;

        #endregion

        #region BuildIn Methods

        private void Awake()
        {
            poolLookUp = new Dictionary<Type, ComponentPool<AGridEntryVisualizer>>();

            RegisterPrefab<SpellEntryAttachment>(spellEntryPrefab);
            RegisterPrefab<ManaEntryAttachment>(manaEntryPrefab);
            RegisterPrefab<TokenEntryAttachment>(tokenEntryPrefab);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Requests the same amount from every registered pool.
        /// </summary>
        public void FillPools(int instanceAmount)
        {
            foreach (var pool in poolLookUp.Values)
            {
                pool.FillPool(instanceAmount);
            }
        }

        public AGridEntryVisualizer Get(IGridEntry entry)
        {
            ComponentPool<AGridEntryVisualizer> pool;
            if (poolLookUp.TryGetValue(entry.Attachment.GetType(), out pool))
            {
                var gridEntryVisualizer = pool.Get();
                // Scale is forced to one on every hand-out, clearing any scale left over from
                // earlier use.
                gridEntryVisualizer.transform.localScale = Vector3.one;

                return gridEntryVisualizer;
            }

            // Null for an attachment type with no registered pool, so callers must handle it.
            return null;
        }

        public void Pool(AGridEntryVisualizer visualizer)
        {
            if (visualizer != null)
            {
                // The reset runs before the type lookup, so it happens even when no pool matches
                // and the visualizer is not pooled.
                visualizer.Animator.Reset();

                ComponentPool<AGridEntryVisualizer> pool;
                if (poolLookUp.TryGetValue(visualizer.GridEntry.Attachment.GetType(), out pool))
                {
                    pool.Pool(visualizer);
                }
            }
        }

        #endregion

        #region Private Methods

        private void RegisterPrefab<T>(AGridEntryVisualizer prefab) where T : class, IGridEntryAttachment
        {
            var entryPool = new ComponentPool<AGridEntryVisualizer>(prefab, 25)
            {
                Parent = transform
            };
            // Indexer assignment, so registering the same type again replaces the earlier pool
            // instead of throwing.
            poolLookUp[typeof(T)] = entryPool;
        }

        #endregion
    }
}
