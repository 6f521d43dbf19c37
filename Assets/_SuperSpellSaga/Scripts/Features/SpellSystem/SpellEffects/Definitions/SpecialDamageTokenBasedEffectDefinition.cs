/*
 * Pairs a damage value with a token definition and passes both to SpecialDamageTokenBasedEffect. A
 * new effect is built on every GetEffect call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
	using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
	using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;

	[CreateAssetMenu(fileName = "SpellEffect_SpecialDamage", menuName = "SuperSpellSaga/Spells/Effects/Special Damage/Token Based", order = 84)]
	public class SpecialDamageTokenBasedEffectDefinition : ASpellEffectDefinition
	{
		/// <summary>
		/// Stored as ObscuredInt and handed over as is.
		/// </summary>
		[SerializeField] private ObscuredInt damage;

		/// <summary>
		/// The token the effect's damage is based on.
		/// </summary>
		[SerializeField] private TokenDefinition token;

		public override ISpellEffect GetEffect() { return new SpecialDamageTokenBasedEffect(damage, token); }
	}
}
