/*
 * Lists the attachments of a given type found on a grid's entries, skipping entries whose
 * attachment is of another type or null.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers
{
    public static class IScrollGridExtensions
    {
        public static IEnumerable<T> GetSpecificAttachments<T>(this IGameGrid grid) where T : class, IGridEntryAttachment
        {
            // The method is lazy, so the grid is only read while the caller enumerates. Each entry
            // is cast to GridEntry, so the grid must hold only GridEntry objects.
            foreach (GridEntry entry in grid.GetEntries())
            {
                // The as-cast turns both a null attachment and one of another type into null, and
                // the check below skips both.
                var attachment = ((IGridEntry)entry).Attachment as T;
                if (attachment != null) yield return attachment;
            }
        }
    }
}
