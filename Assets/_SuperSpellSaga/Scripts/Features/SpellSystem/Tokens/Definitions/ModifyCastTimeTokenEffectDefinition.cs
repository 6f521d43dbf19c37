/*
 * Builds a CastSpeedModifierTokenEffect from a serialized tick modifier and a flag for resetting
 * the token timer on cast.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <inheritdoc />
    [CreateAssetMenu(fileName = "TokenEffect_CastTimeModify", menuName = "SuperSpellSaga/Tokens/Effects/Modify cast time")]
    public class ModifyCastTimeTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// Passed unchanged as the first argument of CastSpeedModifierTokenEffect.
        /// </summary>
        [SerializeField]
        private ObscuredInt tickModifier;
        
        [SerializeField]
        private ObscuredBool doResetTokenTimerOnCast;

        public override ITokenEffect GetEffect()
        {
            // Each call creates a new effect with the values currently set on the asset.
            return new CastSpeedModifierTokenEffect(tickModifier, doResetTokenTimerOnCast);
        }
    }
}
