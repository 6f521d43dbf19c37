/*
 * Abstract ScriptableObject base for spell-chain value providers. Each subclass answers for both a
 * spell chain and a spell cast.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    public abstract class SpellChainValueProviderDefinition : ScriptableObject, ISpellChainValueProvider
    {
        public abstract ILocalizedText GetValue(MatchInputSystem.VOs.ISpellChain spellChain);
        public abstract ILocalizedText GetValue(SpellSystem.VOs.SpellCastVO spellCast);
    }
}
