/*
 * Selects the up-to-four diagonal neighbours of a source cell, adding each only if the grid
 * accepts its coordinate.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
	public class DiagonalAdjacentGridCoordinateSelector : IGridCoordinateSelector
	{
		public void AddToSelection(IGameGrid grid, GridCoordinates sourceCoordinate, List<GridCoordinates> selection)
		{
			// top left
			var topLeftCoordinate = new GridCoordinates(sourceCoordinate.X - 1, sourceCoordinate.Y + 1);

			// Y grows upward here, matching the above selector's +Y step.
			if(grid.IsValidCoordinate(topLeftCoordinate))
			{
				selection.Add(topLeftCoordinate);
			}
			
			// top right
			var topRightCoordinate = new GridCoordinates(sourceCoordinate.X + 1, sourceCoordinate.Y + 1);

			// The cells are added clockwise from top left: top left, top right, bottom right,
			// bottom left.
			if(grid.IsValidCoordinate(topRightCoordinate))
			{
				selection.Add(topRightCoordinate);
			}

			// bottom right
			var bottomRightCoordinate = new GridCoordinates(sourceCoordinate.X + 1, sourceCoordinate.Y - 1);

			if(grid.IsValidCoordinate(bottomRightCoordinate))
			{
				selection.Add(bottomRightCoordinate);
			}
			
			// bottom left
			var bottomLeftCoordinate = new GridCoordinates(sourceCoordinate.X - 1, sourceCoordinate.Y - 1);

			// Example: from (0,0) in a 3 by 3 grid, only top right (1,1) passes; the three cells
			// with a negative X or Y are dropped.
			if(grid.IsValidCoordinate(bottomLeftCoordinate))
			{
				selection.Add(bottomLeftCoordinate);
			}
		}
	}
}
