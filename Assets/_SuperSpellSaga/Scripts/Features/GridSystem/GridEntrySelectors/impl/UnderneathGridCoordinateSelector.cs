using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
    /// <summary>
    /// Underneath means a decreasing Y, the opposite of Above.
    /// </summary>
    public class UnderneathGridCoordinateSelector : AAdjacentGridCoordinateSelector
    {
        protected override GridCoordinates CreateCoordinate(GridCoordinates sourceCoordinate, int index)
        {
            return new GridCoordinates(sourceCoordinate.X, sourceCoordinate.Y - index);
        }
    }
}
