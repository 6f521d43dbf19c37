/*
 * Spell-chain value asset that multiplies spell power by a fixed serialized factor. For a chain,
 * power comes from SpellCalculationService. For a cast, the already-computed CastPower is used.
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
    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Multiple Spell Power")]
    public class MultipleSpellPowerValueProviderDefinition : SpellChainValueProviderDefinition
    {
        [SerializeField]
        private int multiplicator = 0;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            ObscuredInt power = GlobalContext.GetService<SpellCalculationService>().GetSpellPower(spellChain);
            return new LocalizedNumber(GetSpellPower((int)power));
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return new LocalizedNumber(GetSpellPower((int)spellCast.CastPower));
        }

        private int GetSpellPower(int basePower)
        {
            // For example, power 5 with multiplicator 3 gives 15.
            return basePower * multiplicator;
        }
    }
}
