/*
 * One entry on a game grid: id, spawn source, owning grid, coordinates, on-grid flag and
 * attachment, plus creation and movement ticks. Its event signal sends IGridEntryEventVO values,
 * each with a spawn, move or destroy type. Counters and flags use anti-cheat obscured types.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    public interface IGridEntry
    {
        ObscuredInt             Id { get; }
        ESpawnSources           Source { get; }
        IGameGrid               Grid { get; }
        GridCoordinates         Coordinates { get; }
        ObscuredBool            IsOnGrid { get; }
        IGridEntryAttachment    Attachment { get; }
        ISignal<IGridEntryEventVO> EventSignal    { get; }

        ObscuredInt CreationTick { get; }
        ObscuredInt MovementTick { get; }
    }
}
