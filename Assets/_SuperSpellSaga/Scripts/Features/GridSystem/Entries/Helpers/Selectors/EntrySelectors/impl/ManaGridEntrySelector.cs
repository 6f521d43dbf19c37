/*
 * Appends every grid entry whose attachment type is Mana to result, in the order the grid
 * enumerates them. The source coordinate is ignored, and anything already in result is kept.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl
{
    public class ManaGridEntrySelector : IGridEntrySelector
    {
        public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
        {
            foreach (IGridEntry entry in grid.GetEntries())
            {
                if (entry.Attachment.Type == EAttachmentTypes.Mana)
                {
                    result.Add(entry);
                }
            }
        }
    }
}
