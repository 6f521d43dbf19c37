/*
 * Projectile definition whose on-hit hook yields a new NonDamageSpellEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_NonDamageProjectile", menuName = "SuperSpellSaga/Spells/Effects/Non Damage Projectile", order = 78)]
    public class NonDamageProjectileSpellEffectDefinition : AProjectileSpellEffectDefinition
    {
        /// <summary>
        /// Overrides the base projectile definition's on-hit hook.
        /// </summary>
        protected override ASpellEffect GetOnHitSpellEffect()
        {
            return new NonDamageSpellEffect();
        }
    }
}
