/*
 * Selects the entries of one fixed row, given at construction. It scans x from 0 up to the grid
 * width, so result is ordered by increasing x. Empty cells are skipped, and the source coordinate
 * is ignored.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl
{
    public class RowGridEntrySelector : IGridEntrySelector
    {
        private readonly ObscuredInt y;

        public RowGridEntrySelector(ObscuredInt y)
        {
            this.y = y; 
        }

        public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
        {
            for (int x = 0; x < grid.Width; x++)
            {
                // The row index is converted to a plain int on each lookup.
                IGridEntry entry = grid.GetEntry(x, (int)y);
                if (entry == null) continue;
                result.Add(entry);
            }
        }
    }
}
