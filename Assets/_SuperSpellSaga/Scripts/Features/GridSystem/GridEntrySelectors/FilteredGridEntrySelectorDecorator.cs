/*
 * Wraps another entry selector and drops every entry that the filter rejects. The inner selector
 * fills the list first, then this class filters it in place.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors
{
	public class FilteredGridEntrySelectorDecorator : IGridEntrySelector
	{
		private readonly IGridEntrySelector selector;
		private readonly IFilter<IGridEntry> filter;

		public FilteredGridEntrySelectorDecorator(IGridEntrySelector selector, IFilter<IGridEntry> filter)
		{
			this.selector = selector;
			this.filter = filter;
		}

		public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
		{
			// The filter runs over the whole list afterwards, so entries already in result before
			// this call are filtered too.
			selector.SelectEntries(grid, sourceCoordinate, result);

			// Iterating backwards lets RemoveAt run without shifting entries not yet checked; a
			// forward loop would skip the element after each removal.
			for (int i = result.Count - 1; i >= 0; i--)
			{
				if(!filter.Accepts(result[i]))
				{
					result.RemoveAt(i);
				}
			}
		}
	}
}
