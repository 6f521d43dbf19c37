/*
 * Spell-chain value asset that reports spell power as a number. It has no settings of its own. For
 * a chain, it asks SpellCalculationService to compute the power. For a cast, it reads the
 * CastPower already stored on the SpellCastVO.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Spell Power")]
    public class SpellPowerValueProviderDefinition : SpellChainValueProviderDefinition
    {
        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            // The chain's power is computed at each call, so it follows the chain's current state.
            return new LocalizedNumber((int)GlobalContext.GetService<SpellCalculationService>().GetSpellPower(spellChain));
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return new LocalizedNumber((int)spellCast.CastPower);
        }
    }
}
