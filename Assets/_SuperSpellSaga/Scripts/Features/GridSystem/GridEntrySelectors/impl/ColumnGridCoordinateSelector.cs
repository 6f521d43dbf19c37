/*
 * Selects every cell in the source coordinate's column, from Y 0 up to Height minus 1.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
	public class ColumnGridCoordinateSelector : IGridCoordinateSelector
	{
		public void AddToSelection(IGameGrid grid, GridCoordinates sourceCoordinate, List<GridCoordinates> selection)
		{
			for (int i = 0; i < grid.Height; i++)
			{
				// The source X is not range-checked here, so an out-of-grid X still produces
				// Height coordinates.
				selection.Add(new GridCoordinates(sourceCoordinate.X, i));
			}
		}
	}
}
