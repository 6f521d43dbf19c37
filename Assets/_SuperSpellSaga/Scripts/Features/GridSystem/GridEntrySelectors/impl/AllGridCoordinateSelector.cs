/*
 * Selects every cell of the grid, whatever the source coordinate, without checking whether the
 * cells are empty.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
	public class AllGridCoordinateSelector : IGridCoordinateSelector
	{
		public void AddToSelection(IGameGrid grid, GridCoordinates sourceCoordinate, List<GridCoordinates> selection)
		{
			// The order is column by column: for width 2 and height 2 this gives (0,0), (0,1),
			// (1,0), (1,1).
			for (int i = 0; i < grid.Width; i++)
			{
				for (int j = 0; j < grid.Height; j++)
				{
					selection.Add(new GridCoordinates(i, j));
					
				}
			}	
		}
	}
}
