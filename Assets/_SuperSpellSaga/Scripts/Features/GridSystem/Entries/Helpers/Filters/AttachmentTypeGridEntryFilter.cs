/*
 * Accepts a grid entry only when its attachment's runtime type equals the given Type exactly.
 * Because the Type objects are compared for equality, subclasses of that type are rejected.
 */
using System;
using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Filters
{
    public class AttachmentTypeGridEntryFilter : IFilter<IGridEntry>
    {
        private readonly Type attachmentType;

        public AttachmentTypeGridEntryFilter(Type attachmentType)
        {
            this.attachmentType = attachmentType;
        }

        public bool Accepts(IGridEntry data)
        {
            return data.Attachment.GetType() == attachmentType;
        }
    }
}
