/*
 * Mutable carrier of player, grid coordinates and entry, filled field by field, used as
 * GridEntryReplacedSignal's payload.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs
{
    public class ReplaceGridEntryVO
    {
        public SuperSpellPlayer Player;
        public GridCoordinates Coordinates;
        public IGridEntry GridEntry;
    }
}
