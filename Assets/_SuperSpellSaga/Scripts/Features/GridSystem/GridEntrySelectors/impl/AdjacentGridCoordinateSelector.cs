/*
 * Selects the orthogonal neighbours of a source cell by delegating to a composite of the four
 * straight-line selectors.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
    public class AdjacentGridCoordinateSelector : IGridCoordinateSelector
	{
		private readonly IGridCoordinateSelector selector;

		public AdjacentGridCoordinateSelector()
		{
			// Each child keeps its default Amount of 1, so this adds up to four cells in the order
			// left, above, right, underneath, minus any outside the grid.
			selector = new CompositeGridCoordinateSelector(
				new LeftGridCoordinateSelector(),
				new AboveGridCoordinateSelector(),
				new RightGridCoordinateSelector(),
				new UnderneathGridCoordinateSelector());
		}

		public void AddToSelection(IGameGrid grid, GridCoordinates sourceCoordinate, List<GridCoordinates> result)
		{
			selector.AddToSelection(grid, sourceCoordinate, result);
		}
	}
}
