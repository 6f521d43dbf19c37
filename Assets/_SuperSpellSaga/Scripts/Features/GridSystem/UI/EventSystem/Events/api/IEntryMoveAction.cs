/*
 * Entry action for moves that reports its move source and is configured from a move event.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.api
{
    public interface IEntryMoveAction : IEntryAction
    {
        EMoveSources SourceType { get; }
        void Setup(GridEntryMoveEventVO eventVo);
    }
}
