/*
 * Steps upward by adding the index to Y, so index 2 from (3,1) gives (3,3).
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
    public class AboveGridCoordinateSelector : AAdjacentGridCoordinateSelector
    {
        protected override GridCoordinates CreateCoordinate(GridCoordinates sourceCoordinate, int index)
        {
            return new GridCoordinates(sourceCoordinate.X, sourceCoordinate.Y + index);
        }
    }
}
