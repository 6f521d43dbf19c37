/*
 * Builds a HealOnHealedTokenEffect from a serialized heal amount and a flag that controls
 * resetting the timer.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <inheritdoc />
    [CreateAssetMenu(fileName = "TokenEffect_HealOnHealed", menuName = "SuperSpellSaga/Tokens/Effects/Heal When Healed")]
    public class HealOnHealedTokenEffectDefinition : ATokenEffectDefinition
    {
        [SerializeField]
        private ObscuredInt healAmount;
        
        /// <summary>
        /// Passed to the effect along with healAmount; it is not read in this class.
        /// </summary>
        [SerializeField]
        private ObscuredBool resetTimerOnHeal;
        
        public override ITokenEffect GetEffect()
        {
            // Each call returns a new effect instance, so tokens do not share effect state.
            return new HealOnHealedTokenEffect(healAmount, resetTimerOnHeal);
        }
    }
}
