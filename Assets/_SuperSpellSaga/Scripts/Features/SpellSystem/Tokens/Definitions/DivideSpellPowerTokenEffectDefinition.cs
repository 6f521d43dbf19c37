/*
 * Builds a passive token effect that divides spell power by a serialized divisor.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <inheritdoc />
    [CreateAssetMenu(fileName = "SpellEffect_DivideSpellPower", menuName = "SuperSpellSaga/Spells/Effects/Divide spell power", order = 68)]
    public class DivideSpellPowerTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// With the default of 2, an asset left unedited passes 2 to DivideSpellPowerModifier.
        /// </summary>
        [SerializeField]
        private ObscuredInt divisor = 2;
        
        public override ITokenEffect GetEffect()
        {
            // Each call wraps a new DivideSpellPowerModifier in a
            // PassiveSpellPowerModifierTokenEffect.
            return new PassiveSpellPowerModifierTokenEffect(new DivideSpellPowerModifier(divisor));
        }
    }
}
