/*
 * Builds a token effect that applies a NegateHealModifier to heal effects and has no settings of
 * its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.HealEffectModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <summary>
    /// Token that prevents healing.
    /// </summary>
    [CreateAssetMenu(fileName = "TokenEffect_NegateHeal", menuName = "SuperSpellSaga/Tokens/Effects/Negate Heal")]
    public class NegateHealEffectTokenEffectDefinition : ATokenEffectDefinition
    {
        public override ITokenEffect GetEffect()
        {
            // Both the modifier and the effect are new on every call.
            return new HealEffectModifierTokenEffect(new NegateHealModifier());
        }
    }
}
