/*
 * Grid entry event exposing its kind, spawn, move or destroy, and an obscured integer priority.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    public interface IGridEntryEventVO
    {
        EGridEntryEventTypes EventType { get; }
        ObscuredInt          EventPriority { get; }
    }
}
