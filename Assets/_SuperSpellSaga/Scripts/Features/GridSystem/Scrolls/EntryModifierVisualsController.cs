/*
 * Keeps one visualizer per modifier id under this renderer's transform, kept in step with the
 * modifier map of the entry it is given. SetData unsubscribes from the previous entry and detaches
 * its visualizers. It then subscribes to the new map's add and remove signals and replays the
 * map's current modifiers as adds. A visualizer is created for the first modifier with a given id
 * and removed only when the map counts none left with that id.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;
    using Assets.GameToolBox.GameUtilities.Pooling.impl;
    using UnityUtilities.UI.impl;

    public class EntryModifierVisualsController : ARendererComponent<IGridEntry>
    {
        private IGridEntry entry;
        private Dictionary<ObscuredInt, IVisualizer> visualizers;

        /// <summary>
        /// Awake must run before SetData, because SetData uses this dictionary.
        /// </summary>
        private void Awake()
        {
            visualizers = new Dictionary<ObscuredInt, IVisualizer>();
        }

        public override void SetData(IGridEntry data)
        {
            // Detach reads the entry field, so it must run before entry is replaced; otherwise the
            // old map would keep calling these handlers.
            Detach();
            foreach (var visualizer in visualizers.Values)
            {
                visualizer?.Detach();
            }
            visualizers.Clear();
            entry = data;
            entry.Attachment.ModifierMap.ModifierAddedSignal.AddListener(OnModifierAdded);
            entry.Attachment.ModifierMap.ModifierRemovedSignal.AddListener(OnModifierRemoved);

            // The list comes from a pool to avoid allocating on each SetData, and it is returned
            // right after the replay.
            var interactionModifiers = ListPool<IGridEntryModifier>.Get();
            entry.Attachment.ModifierMap.GetModifiers(interactionModifiers);
            foreach (var modifier in interactionModifiers)
            {
                OnModifierAdded(modifier);
            }
            ListPool<IGridEntryModifier>.Pool(interactionModifiers);
        }

        protected void OnDestroy()
        {
            Detach();
        }

        private void Detach()
        {
            if (entry != null)
            {
                entry.Attachment.ModifierMap.ModifierAddedSignal.RemoveListener(OnModifierAdded);
                entry.Attachment.ModifierMap.ModifierRemovedSignal.RemoveListener(OnModifierRemoved);
            }
        }

        private void OnModifierAdded(IGridEntryModifier modifier)
        {
            // A second modifier with the same id reuses the existing visualizer instead of
            // creating another.
            if (!visualizers.ContainsKey(modifier.ModifierId))
            {
                var visuals = modifier.VisualizerFactory.CreateVisualizer();
                visuals.AttachTo(transform);
                visualizers.Add(modifier.ModifierId, visuals);
            }
        }

        private void OnModifierRemoved(IGridEntryModifier modifier)
        {
            // The map removes the modifier before it signals, so a count of 0 here means the last
            // modifier with this id is gone. With one id-5 modifier left, the visualizer stays.
            if (entry.Attachment.ModifierMap.GetModifierCount(modifier.ModifierId) == 0)
            {
                IVisualizer visualizer;
                if (visualizers.TryGetValue(modifier.ModifierId, out visualizer))
                {
                    visualizer?.Detach();
                }
                visualizers.Remove(modifier.ModifierId);
            }
        }
    }
}
