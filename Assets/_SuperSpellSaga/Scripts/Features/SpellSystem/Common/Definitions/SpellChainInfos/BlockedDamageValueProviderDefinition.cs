/*
 * Reports a blocked-damage figure as a plain number for spell info display: a spell chain that is
 * still being built always yields 0, while a finished cast reads the value stored under the
 * blocked-damage cast parameter.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Blocked Damage")]
    public class BlockedDamageValueProviderDefinition : SpellChainValueProviderDefinition
    {
        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            // The chain overload has no source for blocked damage here, so the preview always
            // shows 0.
            return new LocalizedNumber(0, false);
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return new LocalizedNumber(spellCast.GetSpellCastParameter(ESpellCastParameters.BLOCKED_DAMAGE, 0), false);
        }
    }
}
