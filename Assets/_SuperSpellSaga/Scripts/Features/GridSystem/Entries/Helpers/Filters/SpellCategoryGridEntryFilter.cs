/*
 * Accepts a grid entry when its attachment is a SpellEntryAttachment and the spell's category Id
 * equals the Id of any category in the given array. Other attachments, and an empty array, give
 * false.
 */
using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Filters
{
    public class SpellCategoryGridEntryFilter : IFilter<IGridEntry>
    {
        private SpellCategoryDefinition[] categories;

        public SpellCategoryGridEntryFilter(SpellCategoryDefinition[] categories)
        {
            this.categories = categories;
        }

        public bool Accepts(IGridEntry data)
        {
            SpellEntryAttachment attachment = data.Attachment as SpellEntryAttachment;
            if (attachment != null)
            {
                foreach (SpellCategoryDefinition category in categories)
                {
                    // Ids are compared as ints, so two category definitions match by Id even when
                    // they are different objects.
                    if ((int)category.Id != (int)attachment.Spell.SpellDefinition.Category.Id) continue;
                    return true;
                }
            }
            
            return false;
        }
    }
}
