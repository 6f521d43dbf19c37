/*
 * Builds each visualizer by cloning one prefab at the world origin with no rotation. The caller
 * then places the clone, as EntryModifierVisualsController does through AttachTo.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    using UnityEngine;

    public class PrefabVisualizerFactory : IVisualizerFactory
    {
        private readonly VisualizerComponent prefab;

        public PrefabVisualizerFactory(VisualizerComponent prefab)
        {
            this.prefab = prefab;
        }

        public IVisualizer CreateVisualizer()
        {
            return Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        }
    }
}
