/*
 * Builds a damage effect for spell assets: each GetEffect call packs a spawned visual, a hit sound
 * and a damage effect into one SpellEffectSequence, in that order. The damage part comes from
 * GetDamageSpellEffect, which subclasses can override to put in another DamageSpellEffect while
 * the visual and audio steps stay the same.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals.Analysis;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Scriptables.SpellAudio;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_Damage", menuName = "SuperSpellSaga/Spells/Effects/Damage", order = 68)]
    public class DamageSpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField]
		private PrefabVisualizer damageVisualizer = default;

        [SerializeField]
        private SpellAudioDefinition hitAudio = default;

		public override ISpellEffect GetEffect()
		{
			// The visualizer is passed through Clone for every effect built, so the serialized
			// field itself is never handed to the effect.
			return new SpellEffectSequence(
				new VisualsSpawnerSpellEffect(damageVisualizer.Clone()),
                new AudioSpellEffect(hitAudio),
                GetDamageSpellEffect());
		}

		protected virtual DamageSpellEffect GetDamageSpellEffect()
		{
			return new DamageSpellEffect();
		}
	}
}
