/*
 * Records one grid entry move with its cause, the tick it happened on, and the coordinates before
 * and after, exposed as a Move event through the shared event interface.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs
{
    public class GridEntryMoveEventVO : IGridEntryEventVO
    {
        public readonly EMoveSources Source;
        public readonly ObscuredInt Tick;
        public readonly GridCoordinates PreviousCoordinate;
        public readonly GridCoordinates NewCoordinate;
        public EGridEntryEventTypes EventType { get { return EGridEntryEventTypes.Move; } }
        /// <summary>
        /// Priority 10 is the lowest of the three event value objects, against 1500 for destroy and
        /// 2500 for spawn.
        /// </summary>
        public ObscuredInt EventPriority { get { return 10; } }

        public GridEntryMoveEventVO(EMoveSources source, ObscuredInt tick, GridCoordinates previousCoordinate, GridCoordinates newCoordinate)
        {
            Source = source;
            PreviousCoordinate = previousCoordinate;
            NewCoordinate = newCoordinate;
            Tick = tick;
        }
    }
}
