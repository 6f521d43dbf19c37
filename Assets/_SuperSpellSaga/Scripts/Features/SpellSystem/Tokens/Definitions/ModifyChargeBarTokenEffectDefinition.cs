/*
 * Builds a ChargeBarModifierTokenEffect from a single serialized integer modifier.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    [CreateAssetMenu(fileName = "TokenEffect_ModifyChargeBarTokenEffectDefinition", menuName = "SuperSpellSaga/Tokens/Effects/Modify Charge Bar")]
    /// <inheritdoc />
    public class ModifyChargeBarTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// Passed to the effect as is, with no range check here.
        /// </summary>
        [SerializeField]
        private ObscuredInt modifier;

        public override ITokenEffect GetEffect()
        {
            // A new effect instance is created for every call to GetEffect.
            return new ChargeBarModifierTokenEffect(modifier);
        }
    }
}
