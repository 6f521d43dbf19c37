/*
 * Holds the scene references for a match's grids and entry-effect providers, and picks the player
 * or opponent grid for a given player. It also declares a signal type for added entry visuals and
 * a generic factory that instantiates registered prefabs by data type.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    public class MatchGridProjector : MonoBehaviour
    {
        public GridVisualizer OpponentGrid => opponentGrid;
        public GridVisualizer PlayerGrid => playerGrid;
        public EntrySpawnVisualsProvider Spawner => spawner;
        public EntryDestructionVisualsProvider Destroyer => destroyer;


        [SerializeField]
        private GridVisualizer opponentGrid;

        [SerializeField]
        private GridVisualizer playerGrid;

        [SerializeField]
        private EntrySpawnVisualsProvider spawner;

        [SerializeField]
        private EntryDestructionVisualsProvider destroyer;


        public GridVisualizer GetGrid(SuperSpellPlayer player)
        {
            // The local player maps to playerGrid, and any other player maps to opponentGrid.
            return player.IsLocalPlayer ? playerGrid : opponentGrid;
        }
    }

    public class AddedGridEntryVisualSignal : UnityUtilities.Communication.Signals.impl.Signal<Scrolls.IGridEntry> { }

    public class VisualizerFactory<TVisualizer> where TVisualizer : Component
    {
        /// <summary>
        /// Maps a data type to the prefab that visualizes it, with one prefab per type.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<System.Type, TVisualizer> visualizerPrefabs;


        public VisualizerFactory()
        {
            visualizerPrefabs = new System.Collections.Generic.Dictionary<System.Type, TVisualizer>();
        }


        public void RegisterVisualizer<T>(TVisualizer visualizerPrefab)
        {
            // The indexer overwrites, so registering a second prefab for the same T replaces the
            // first.
            visualizerPrefabs[typeof(T)] = visualizerPrefab;
        }

        public virtual TVisualizer CreateVisualizer<T>()
        {
            return CreateVisualizer(typeof(T));
        }

        public virtual TVisualizer CreateVisualizer(System.Type dataType)
        {
            if (visualizerPrefabs.TryGetValue(dataType, out TVisualizer visualizerPrefab))
            {
                // Each call returns a new instance; the stored prefab itself is never handed out.
                return UnityEngine.Object.Instantiate(visualizerPrefab);
            }

            Debug.LogError($"[VisualizerFactory] Entry type '{dataType.Name}' not supported!");
            // An unregistered type logs an error and returns null instead of throwing.
            return null;
        }
    }
}
