/*
 * Spell-chain value asset that picks between two other providers. It compares spell power with the
 * caster's current hit points. Power comes from SpellCalculationService for a chain or from
 * CastPower for a cast. The original chain or cast is then passed unchanged to the chosen
 * provider, so these providers can be nested.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/SpellPower-Health Comparison")]
    public class SpellPowerHealthComparisonValueProviderDefinition : SpellChainValueProviderDefinition
    {
        [SerializeField]
        private SpellChainValueProviderDefinition spellPowerGreater = null;
        [SerializeField]
        private SpellChainValueProviderDefinition healthGreater = null;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            ObscuredInt power = GlobalContext.GetService<SpellCalculationService>().GetSpellPower(spellChain);
            // The chain owner is treated as the caster whose hit points are compared.
            return GetProvider(spellChain.Owner, (int)power).GetValue(spellChain);
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return GetProvider(spellCast.Caster, (int)spellCast.CastPower).GetValue(spellCast);
        }

        private SpellChainValueProviderDefinition GetProvider(SuperSpellPlayer caster, int spellPower)
        {
            // Strictly greater: power 10 against 10 hit points falls through to healthGreater,
            // while 11 selects spellPowerGreater.
            if (spellPower > (int)caster.Hitpoints)
            {
                // Spell power is to high
                return spellPowerGreater;
            }

            // Ties and lower power go here.
            return healthGreater;
        }
    }
}
