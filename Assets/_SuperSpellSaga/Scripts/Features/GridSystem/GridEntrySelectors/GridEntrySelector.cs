/*
 * Turns the coordinates picked by a coordinate selector into grid entries. Coordinates are
 * gathered in a pooled list, each is looked up on the grid, and the pooled list is handed back
 * when done.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors
{
	public class GridEntrySelector : IGridEntrySelector
	{
		private readonly IGridCoordinateSelector selector;

		public GridEntrySelector(IGridCoordinateSelector selector)
		{
			this.selector = selector;
		}

		public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
		{
			// The borrowed list is returned to the pool at the end of the method and must not be
			// kept after that.
			var coordinates = ListPool<GridCoordinates>.Get();

			selector.AddToSelection(grid, sourceCoordinate, coordinates);
			
			foreach (var coordinate in coordinates)
			{
				var entry = grid.GetEntry(coordinate);
				// Empty cells give null and are skipped, so result can hold fewer entries than
				// there were coordinates. A coordinate listed twice adds its entry twice.
				if(entry != null)
				{
					result.Add(entry);
				}
			}

			ListPool<GridCoordinates>.Pool(coordinates);
		}
	}
}
