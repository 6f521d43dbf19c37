/*
 * Combines several coordinate selectors by running each in turn against the same selection list.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl
{
	public class CompositeGridCoordinateSelector : IGridCoordinateSelector
	{
		/// <summary>
		/// The list is public and not read-only in content, so selectors can be added or removed
		/// after construction.
		/// </summary>
		public readonly List<IGridCoordinateSelector> Selectors;

		public CompositeGridCoordinateSelector(params IGridCoordinateSelector[] selectors)
		{
			Selectors = new List<IGridCoordinateSelector>();
			Selectors.AddRange(selectors);	
		}

		public void AddToSelection(IGameGrid grid, GridCoordinates sourceCoordinate, List<GridCoordinates> selection)
		{
			// Children run in list order and their results are appended as they come. Cells picked
			// by more than one child appear more than once.
			foreach (var selector in Selectors)
			{
				selector.AddToSelection(grid, sourceCoordinate, selection);
			}
		}
	}
}
