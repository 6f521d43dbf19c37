/*
 * Turns either a spell chain or a spell cast into localized display text; implementers answer both
 * overloads, so a caller holding either form can use one provider.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
        public interface ISpellChainValueProvider
        {
                ILocalizedText GetValue( ISpellChain spellChain );
                ILocalizedText GetValue( SpellCastVO spellCast );
        }
}
