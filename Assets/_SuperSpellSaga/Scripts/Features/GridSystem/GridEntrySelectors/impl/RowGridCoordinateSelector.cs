/*
 * Selects every cell in the source coordinate's row, from X 0 up to Width minus 1.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
	public class RowGridCoordinateSelector : IGridCoordinateSelector
	{
		public void AddToSelection(IGameGrid grid, GridCoordinates sourceCoordinate, List<GridCoordinates> selection)
		{
			for (int i = 0; i < grid.Width; i++)
			{
				// The source Y is not range-checked here, so an out-of-grid Y still produces Width
				// coordinates.
				selection.Add(new GridCoordinates(i, sourceCoordinate.Y));
			}
		}
	}
}
