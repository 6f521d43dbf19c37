/*
 * Spell-chain value asset that picks one of two localization keys depending on chain length. The
 * length comes from ChainLength for a chain or SpellLength for a cast. It is compared with
 * minRequiredChainLength.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    [CreateAssetMenu(fileName = "SpellChainLengthValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Spell Chain Length")]
    public class SpellChainLengthValueProviderDefinition : SpellChainValueProviderDefinition
    {
        [SerializeField]
        private string activeLocaKey = null;
        [SerializeField]
        private string inactiveLocaKey = null;
        [SerializeField]
        private int minRequiredChainLength = 0;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            return GetText((int)spellChain.ChainLength);
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return GetText((int)spellCast.SpellLength);
        }

        private ILocalizedText GetText(int chainLength)
        {
            // The comparison is inclusive: with a minimum of 4, length 3 selects inactiveLocaKey
            // and length 4 selects activeLocaKey. Length and minimum are both passed as arguments
            // for the text.
            return new LocalizedText(chainLength >= minRequiredChainLength ? activeLocaKey : inactiveLocaKey,
                chainLength, minRequiredChainLength);
        }
    }
}
