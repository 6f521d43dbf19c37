/*
 * Builds a passive token effect that scales spell power by a multiplier over a divisor, applied
 * only to spells that SpellMetaFilter accepts for the configured meta tags.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Helpers.SpellFilters;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <inheritdoc />
    [CreateAssetMenu(fileName = "TokenEffect_EnhancedSpellPowerModification", menuName = "SuperSpellSaga/Tokens/Effects/Enhanced spell power mod")]
    public class EnhancedSpellPowerModificationTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// The default of 1 together with a divisor of 1 gives a ratio of 1 until the asset sets
        /// other values.
        /// </summary>
        [SerializeField]
        private ObscuredInt multiplier = 1;
        
        [SerializeField]
        private ObscuredInt divisor = 1;

        /// <summary>
        /// These meta tags are the criteria for the filter built in GetEffect.
        /// </summary>
        [SerializeField]
        private EEffectMetaInformation[] meta;
        
        public override ITokenEffect GetEffect()
        {
            // A single filter instance goes to both the modifier and the token effect, so both of
            // them test spells against the same meta tags.
            SpellMetaFilter metaFilter = new SpellMetaFilter(meta);
            
            return new PassiveSpellPowerModifierTokenEffect(
                new EnhancedSpellPowerModifier(multiplier, divisor,metaFilter), metaFilter);
        }
    }
}
