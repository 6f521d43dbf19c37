/*
 * Steps left by subtracting the index from X, so index 1 from (2,5) gives (1,5).
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
	public class LeftGridCoordinateSelector : AAdjacentGridCoordinateSelector
	{
		protected override GridCoordinates CreateCoordinate(GridCoordinates sourceCoordinate, int index)
		{
			return new GridCoordinates(sourceCoordinate.X - index, sourceCoordinate.Y);
		}
	}
}
