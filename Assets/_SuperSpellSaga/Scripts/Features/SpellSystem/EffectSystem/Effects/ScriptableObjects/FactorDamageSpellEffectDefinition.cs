/*
 * Builds an effect that spawns a clone of the damage visualizer and then applies a
 * FactorDamageSpellEffect with the configured damageFactor, both packed into one
 * SpellEffectSequence. Unlike the plain damage definition, it plays no audio and has no
 * overridable damage step.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals.Analysis;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Scriptables.SpellAudio;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_FactorDamage", menuName = "SuperSpellSaga/Spells/Effects/Factor damage", order = 70)]
    public class FactorDamageSpellEffectDefinition : ASpellEffectDefinition
	{
		/// <summary>
		/// Defaults to 1 for new assets and is handed to FactorDamageSpellEffect unchanged.
		/// </summary>
		[SerializeField]
		private ObscuredInt damageFactor = 1;
		[SerializeField]
		private PrefabVisualizer damageVisualizer = default;

		public override ISpellEffect GetEffect()
		{
			return new SpellEffectSequence(
				new VisualsSpawnerSpellEffect(damageVisualizer.Clone()),
				new FactorDamageSpellEffect(damageFactor));
		}
	}
}
