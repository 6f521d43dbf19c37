/*
 * Selects the up-to-eight cells around a source cell by running the orthogonal selector and then
 * the diagonal one.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
	public class SurroundingGridCoordinateSelector : IGridCoordinateSelector
	{
		private readonly AdjacentGridCoordinateSelector adjacentSelector;
		private readonly DiagonalAdjacentGridCoordinateSelector diagonalAdjacentSelector;

		public SurroundingGridCoordinateSelector()
		{
			adjacentSelector = new AdjacentGridCoordinateSelector();
			diagonalAdjacentSelector = new DiagonalAdjacentGridCoordinateSelector();
		}

		public void AddToSelection(IGameGrid grid, GridCoordinates sourceCoordinate, List<GridCoordinates> selection)
		{
			// The two child selectors pick disjoint cells, so no cell is added twice. The four
			// orthogonal cells come before the four diagonal ones.
			adjacentSelector.AddToSelection(grid, sourceCoordinate, selection);
			diagonalAdjacentSelector.AddToSelection(grid, sourceCoordinate, selection);	
		}
	}
}
