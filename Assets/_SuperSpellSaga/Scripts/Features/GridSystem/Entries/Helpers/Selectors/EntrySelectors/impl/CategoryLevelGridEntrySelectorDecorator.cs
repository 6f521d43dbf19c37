/*
 * A decorator that runs the wrapped selector and then sorts the selected entries in place by spell
 * category level, highest first. Non-spell entries are placed ahead of all spells.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl
{
    public class CategoryLevelGridEntrySelectorDecorator : IGridEntrySelector
    {
        private readonly IGridEntrySelector selector;

        public CategoryLevelGridEntrySelectorDecorator(IGridEntrySelector selector)
        {
            this.selector = selector;
        }

        public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
        {
            // The sort covers the whole result list, including any entries the caller had already
            // put into it before this call.
            selector.SelectEntries(grid, sourceCoordinate, result);
            // Any entry without a spell attachment is reported as smaller, so mana pieces gather
            // at the front, though their order among themselves is not preserved.
            result.Sort(delegate(IGridEntry a, IGridEntry b)
            {
                SpellEntryAttachment spellA = a.Attachment as SpellEntryAttachment;
                SpellEntryAttachment spellB = b.Attachment as SpellEntryAttachment;
                if (spellA == null) return spellB == null ? 0 : -1;
                if (spellB == null) return 1;
                // Subtracting a from b sorts in descending order. For levels 1 and 3 the comparer
                // gives 3 - 1 = 2, so the level 3 spell comes first. Spells with equal levels may
                // end up in any order relative to each other.
                return (int)spellB.Spell.SpellDefinition.Category.Level - (int)spellA.Spell.SpellDefinition.Category.Level;
            });
        }
    }
}
