/*
 * Serializes four hitpoint settings and passes them, in order, to SetHitpointsSpellEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Serialization;
using SpellEffect = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api.ISpellEffect;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_SetHitpointPercentage", menuName = "SuperSpellSaga/Spells/Effects/Set Hitpoints", order = 83)]
	public class SetHitpointsSpellEffectDefinition : ASpellEffectDefinition
	{
		/// <summary>
		/// Defaults for new assets: handled as damage, 50 percent, static delta 0 and max delta -1.
		/// </summary>
		[SerializeField] private ObscuredBool doHandleAsDamage = true;

		[SerializeField] private ObscuredInt hitpointPercentage = 50;

		[SerializeField] private ObscuredInt staticDelta = 0;

		[SerializeField] private ObscuredInt maxDelta = -1;

		/// <summary>
		/// SpellEffect is the alias for ISpellEffect set up in the using directives, so this
		/// matches the base GetEffect signature.
		/// </summary>
		public override SpellEffect GetEffect()
		{
			return new SetHitpointsSpellEffect(doHandleAsDamage, hitpointPercentage, staticDelta, maxDelta);
		}
	}
}
