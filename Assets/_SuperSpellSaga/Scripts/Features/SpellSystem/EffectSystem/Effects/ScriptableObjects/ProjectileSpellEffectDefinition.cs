/*
 * Makes a single-projectile effect whose hit applies damage: the only override supplies a new
 * DamageSpellEffect each time the base class asks for the on-hit effect.
 * MultipleProjectileSpellEffectDefinition inherits from this class, so its repeated projectiles
 * use this on-hit effect too.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_Projectile", menuName = "SuperSpellSaga/Spells/Effects/Projectile", order = 80)]
    public class ProjectileSpellEffectDefinition : AProjectileSpellEffectDefinition
	{
        protected override ASpellEffect GetOnHitSpellEffect()
		{
			return new DamageSpellEffect();
		}
	}
}
