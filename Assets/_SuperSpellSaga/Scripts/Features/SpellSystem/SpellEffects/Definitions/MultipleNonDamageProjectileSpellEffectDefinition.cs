/*
 * Asset type for a projectile spell effect whose hits produce a NonDamageProjectileSpellEffect.
 * The CreateAssetMenu attribute lets designers create it from the editor's asset menu.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_MultipleNonDamageProjectiles",
        menuName = "SuperSpellSaga/Spells/Effects/Multiple Non-Dmg projectiles")]
    public class MultipleNonDamageProjectileSpellEffectDefinition : ProjectileSpellEffectDefinition
    {
        /// <summary>
        /// Returns a new effect on every call rather than a shared instance.
        /// </summary>
        protected override ASpellEffect GetOnHitSpellEffect()
        {
            return new NonDamageProjectileSpellEffect();
        }
    }
}
