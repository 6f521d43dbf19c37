/*
 * Accepts a grid entry only if its attachment is a SpellEntryAttachment and the spell definition's
 * HasMeta returns true for the stored meta array. Entries with any other attachment are rejected,
 * and HasMeta alone decides how the array is matched.
 */
using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Filters
{
    public class SpellMetaGridEntryFilter : IFilter<IGridEntry>
    {
        private EEffectMetaInformation[] meta;

        public SpellMetaGridEntryFilter(EEffectMetaInformation[] meta)
        {
            this.meta = meta;
        }

        public bool Accepts(IGridEntry data)
        {
            SpellEntryAttachment attachment = data.Attachment as SpellEntryAttachment;
            if (attachment != null && attachment.Spell.SpellDefinition.HasMeta(meta))
            {
                return true;
            }

            return false;
        }
    }
}
