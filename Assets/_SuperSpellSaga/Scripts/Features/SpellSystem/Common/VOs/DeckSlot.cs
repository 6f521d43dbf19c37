/*
 * Holds a deck position that is bound to a fixed spell category. The assigned spell can be
 * replaced at any time and stays null until something sets it.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs
{
    public class DeckSlot
    {
        #region fields

        public readonly SpellCategoryDefinition Category;
        public SpellVO Spell;

        #endregion

        #region methods

        public DeckSlot(SpellCategoryDefinition category)
        {
            this.Category = category;
        }

        #endregion
    }
}
