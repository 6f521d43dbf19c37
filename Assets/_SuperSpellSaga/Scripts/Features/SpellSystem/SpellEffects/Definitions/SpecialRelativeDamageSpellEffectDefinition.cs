/*
 * Relative damage definition that plugs into DamageSpellEffectDefinition by overriding its factory
 * hook, passing its percentage and on-hit flag to a new SpecialDamageRelativeDamageSpellEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_RelativeDamage", menuName = "SuperSpellSaga/Spells/Effects/Special Damage/Relative Damage", order = 82)]
    public class SpecialRelativeDamageSpellEffectDefinition : DamageSpellEffectDefinition
    {
        [SerializeField]
        private ObscuredInt percentage;
        
        /// <summary>
        /// Defaults to false here, unlike the flag of the same name in the fixed damage definition.
        /// </summary>
        [SerializeField]
        private ObscuredBool doTriggerOnHit;

        /// <summary>
        /// Overrides the base hook and returns a new effect on every call.
        /// </summary>
        protected override EffectSystem.Effects.EffectImpl.DamageSpellEffect GetDamageSpellEffect()
        {
            return new SpecialDamageRelativeDamageSpellEffect(percentage, doTriggerOnHit);
        }
    }
}
