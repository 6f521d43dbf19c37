/*
 * A decorator that grows the wrapped selector's picks into connected groups. Starting from those
 * seeds, it walks the grid through adjacent coordinates and adds each neighbour whose attachment
 * has the same mana type Id as the entry it was reached from. Each round takes the last entry off
 * the unprocessed list, so the walk runs depth first. Entries are appended to result in the order
 * they are visited, and the pooled work lists are handed back to ListPool at the end.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridHelpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets.GameToolBox.GameUtilities.Pooling.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl
{
    public class ConnectedEntriesGridEntrySelectorDecorator : IGridEntrySelector
    {
        private readonly IGridEntrySelector selector;

        public ConnectedEntriesGridEntrySelectorDecorator(IGridEntrySelector selector)
        {
            this.selector = selector;
        }

        public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
        {
            List<IGridEntry> processed = ListPool<IGridEntry>.Get();
            List<IGridEntry> unprocessed = ListPool<IGridEntry>.Get();
            selector.SelectEntries(grid, sourceCoordinate, unprocessed);
            while (unprocessed.Count > 0)
            {
                IGridEntry entry = unprocessed[unprocessed.Count - 1];
                unprocessed.RemoveAt(unprocessed.Count - 1);
                processed.Add(entry);
                result.Add(entry);
                // A new adjacency selector is built for each visited entry. AddToSelection fills a
                // pooled coordinate list, which goes back to the pool once the neighbours have
                // been checked.
                IGridCoordinateSelector adjacentSelector = new AdjacentGridCoordinateSelector();
                List<GridCoordinates> selectedCoordinates = ListPool<GridCoordinates>.Get();
                adjacentSelector.AddToSelection(grid, entry.Coordinates, selectedCoordinates);
                foreach (GridCoordinates coordinates in selectedCoordinates)
                {
                    IGridEntry selectedEntry = grid.GetEntry(coordinates);
                    if (selectedEntry == null) continue;
                    // Each link requires an equal mana type Id, so every entry reached from a seed
                    // shares that seed's mana type.
                    if ((int)selectedEntry.Attachment.ManaType.Id != (int)entry.Attachment.ManaType.Id) continue;
                    // These two checks keep an entry from being queued twice, which also stops the
                    // walk from going round in cycles. Both rely on Contains, which uses the
                    // Id-based equality of entries.
                    if (unprocessed.Contains(selectedEntry)) continue;
                    if (processed.Contains(selectedEntry)) continue;
                    unprocessed.Add(selectedEntry);
                }
                ListPool<GridCoordinates>.Pool(selectedCoordinates);
            }
            ListPool<IGridEntry>.Pool(processed);
            ListPool<IGridEntry>.Pool(unprocessed);
        }
    }
}
