/*
 * Records a grid entry spawn with its cause, the spawning player and the target coordinates,
 * exposed as a Spawn event through the shared event interface.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs
{
    public class GridEntrySpawnEventVO : IGridEntryEventVO
    {
        public readonly ESpawnSources Source;
        public readonly SuperSpellPlayer Spawner;
        public readonly GridCoordinates Coordinates;
        public EGridEntryEventTypes EventType { get { return EGridEntryEventTypes.Spawn; } }
        /// <summary>
        /// 2500 is the highest priority of the three event kinds, ahead of destroy at 1500 and move
        /// at 10.
        /// </summary>
        public ObscuredInt EventPriority { get { return 2500; } }

        public GridEntrySpawnEventVO(ESpawnSources source, SuperSpellPlayer spawner, GridCoordinates coordinates)
        {
            Source = source;
            Spawner = spawner;
            Coordinates = coordinates;
        }
    }
}
