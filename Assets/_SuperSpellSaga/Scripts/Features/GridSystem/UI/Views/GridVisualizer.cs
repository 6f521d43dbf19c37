/*
 * Draws one player's game grid. Grid coordinates map to positions under an anchor transform
 * through per-axis scales, and each grid entry gets a pooled visualizer. Start creates the shared
 * visualization model, fills the pools from the local player's grid size and subscribes to the
 * entry-spawned and entry-replaced signals. A signal for the owner set by SetPlayer takes a
 * visualizer from the pool, sets it up and records it by entry, and Pool undoes this.
 * OccupyNextSpawnTime hands out spawn times so that wave spawns are staggered.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.Serialization;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using GameUtilities.Communication.Registries.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    public class GridVisualizer : MonoBehaviour, IPlayerView
    {
        /// <summary>
        /// Number of anchor-local units per grid column and per row, used in both directions by
        /// GetLocalPosition and GetCoordinate.
        /// </summary>
        [SerializeField] private ObscuredFloat horizontalScale = 150.0f;
        [SerializeField] private ObscuredFloat verticalScale = 175.0f;
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the older field name.
        /// </summary>
        [FormerlySerializedAs("spawnDelay")]
        [SerializeField] private ObscuredFloat waveSpawnDelay = 0.175f;
        [SerializeField] private GridEntryVisualizerPool gridEntryPool;
        [SerializeField, FormerlySerializedAs("EntryParent")]
        private Transform entryAnchor;


        private SuperSpellPlayer owner;
        private IGameGrid grid;
        private CustomSampler creationSampler;
        private GridVisualizationModel visualizationModel;
        private Dictionary<IGridEntry, AGridEntryVisualizer> entryVisualizers;
        /// <summary>
        /// Earliest time the next spawn may use. It starts at -1, so the first request always gets
        /// Time.time.
        /// </summary>
        private float nextSpawnTime = -1.0f;

        public ObscuredFloat HorizontalScale { get { return horizontalScale; } }

        public ObscuredFloat VerticalScale { get { return verticalScale; } }

        public Vector2 GridCenter { get { return transform.position; } }

        public Transform EntryAnchor { get { return entryAnchor; } }


        protected virtual void Start()
        {
            creationSampler = CustomSampler.Create("CreateGridVisualizer");

            visualizationModel = new GridVisualizationModel();

            GlobalContext.GetSignal<GridEntrySpawnedSignal>().AddListener(OnGridEntryAdded);
            GlobalContext.GetSignal<GridEntryReplacedSignal>().AddListener(OnGridEntryReplaced);

            IGameGrid currentPlayerGrid = GlobalContext.GetService<GridService>().GetLocalPlayerGrid();

            gridEntryPool.FillPools(currentPlayerGrid.Size);
            entryVisualizers = new Dictionary<IGridEntry, AGridEntryVisualizer>();
        }

        /// <summary>
        /// Removes both listeners so the global signals stop calling into this destroyed object.
        /// </summary>
        protected virtual void OnDestroy()
        {
            GlobalContext.GetSignal<GridEntrySpawnedSignal>().RemoveListener(OnGridEntryAdded);
            GlobalContext.GetSignal<GridEntryReplacedSignal>().RemoveListener(OnGridEntryReplaced);
        }

        /// <summary>
        /// Returns the later of the reserved time and now, and reserves that time. Only wave spawns
        /// push the reservation forward by waveSpawnDelay. With the default 0.175, three wave
        /// requests at time t get t, t + 0.175 and t + 0.35. A non-wave spawn waits for the
        /// reserved time but does not push it further.
        /// </summary>
        public float OccupyNextSpawnTime(ESpawnSources spawnSource)
        {
            float spawnTime = Mathf.Max(nextSpawnTime, Time.time);
            nextSpawnTime = spawnTime;
            if (spawnSource == ESpawnSources.Wave)
            {
                // Increase the next spawn time, for all other entries
                nextSpawnTime += waveSpawnDelay;
            }
            return spawnTime;
        }

        /// <summary>
        /// Returns null when the entry has no visualizer, because TryGetValue leaves the out value
        /// at its default.
        /// </summary>
        public AGridEntryVisualizer GetEntryVisualizer(IGridEntry entry)
        {
            AGridEntryVisualizer visualizer;
            entryVisualizers.TryGetValue(entry, out visualizer);
            return visualizer;
        }

        public Vector3 GetLocalPosition(GridCoordinates coordinates)
        {
            return new Vector3(coordinates.X * horizontalScale, coordinates.Y * verticalScale, 0.0f);
        }

        public Vector3 GetWorldPosition(GridCoordinates coordinates)
        {
            Vector3 localPosition = GetLocalPosition(coordinates);
            return entryAnchor.TransformPoint(localPosition);
        }

        /// <summary>
        /// Reverses GetWorldPosition by rounding to the nearest cell. For example, local x 220 /
        /// 150 = 1.47 rounds to column 1. It needs a grid set through SetPlayer and returns
        /// Undefined when the rounded cell is outside that grid.
        /// </summary>
        public GridCoordinates GetCoordinate(Vector3 worldPosition)
        {
            Vector3 localPosition = entryAnchor.InverseTransformPoint(worldPosition);
            int x = Mathf.RoundToInt(localPosition.x / horizontalScale);
            int y = Mathf.RoundToInt(localPosition.y / verticalScale);

            if (grid.IsValidCoordinate(x, y))
            {
                return new GridCoordinates(x, y);
            }

            return GridCoordinates.Undefined;
        }

        public Vector3 TransformToWorldPosition(Vector3 position)
        {
            return entryAnchor.TransformPoint(position);
        }

        /// <summary>
        /// Entry signals are matched against this owner. Passing null clears both the owner and the
        /// grid.
        /// </summary>
        public void SetPlayer(SuperSpellPlayer player)
        {
            owner = player;
            if (player != null)
            {
                grid = GlobalContext.GetModel<IGridModel>().GetGrid(player);
            }
            else
            {
                grid = null;
            }
        }

        /// <summary>
        /// Removes the record first so GetEntryVisualizer no longer returns an object that has gone
        /// back to the pool.
        /// </summary>
        public void Pool(AGridEntryVisualizer visualizer)
        {
            entryVisualizers.Remove(visualizer.GridEntry);
            gridEntryPool.Pool(visualizer);
        }

        private void OnGridEntryAdded(SuperSpellPlayer player, IGridEntry entry)
        {
            if (player != owner)
            {
                return;
            }
            CreateVisualizer(entry);
        }

        private void OnGridEntryReplaced(ReplaceGridEntryVO vo)
        {
            if (vo.Player != owner)
            {
                return;
            }
            CreateVisualizer(vo.GridEntry);
        }


        /// <summary>
        /// Pooled objects are reused, so the scale and rotation left from earlier use are reset
        /// here. Dictionary.Add throws if the entry already has a visualizer, so an entry's
        /// visualizer must be pooled before another one is created for it.
        /// </summary>
        private void CreateVisualizer(IGridEntry entry)
        {
            AGridEntryVisualizer visualizer = gridEntryPool.Get(entry);
            visualizer.GridVisualizer = this;
            visualizer.transform.localScale = Vector3.one;
            visualizer.transform.rotation = Quaternion.identity;
            visualizer.SetVisualizationModel(visualizationModel);

            visualizer.SetData(entry);
            entryVisualizers.Add(entry, visualizer);
        }
    }
}
