/*
 * A decorator that runs the wrapped selector and then sorts the whole result list by entry Id,
 * highest first.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl
{
    public class CreateOrderGridEntrySelectorDecorator : IGridEntrySelector
    {
        private readonly IGridEntrySelector selector;

        public CreateOrderGridEntrySelectorDecorator(IGridEntrySelector selector)
        {
            this.selector = selector;
        }

        public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
        {
            selector.SelectEntries(grid, sourceCoordinate, result);
            // Subtracting a's Id from b's gives descending order. For Ids 4 and 9 the comparer
            // gives 9 - 4 = 5 when a is 4, so 9 is placed before 4.
            result.Sort(delegate (IGridEntry a, IGridEntry b) { return (int)b.Id - (int)a.Id; });
        }
    }
}
