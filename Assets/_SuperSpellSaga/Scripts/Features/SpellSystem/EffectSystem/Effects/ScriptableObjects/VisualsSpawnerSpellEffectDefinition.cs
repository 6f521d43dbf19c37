/*
 * Builds a visuals-only effect that hands a clone of the configured visualizer to
 * VisualsSpawnerSpellEffect, with no audio or gameplay step. A new clone is requested on every
 * GetEffect call, so built effects never receive the serialized field itself.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals.Analysis;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Scriptables.SpellAudio;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_VisualsSpawner", menuName = "SuperSpellSaga/Spells/Effects/Spawn visuals", order = 86)]
    public class VisualsSpawnerSpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField]
		private PrefabVisualizer visualizer = default;

		public override ISpellEffect GetEffect()
		{
			return new VisualsSpawnerSpellEffect(visualizer.Clone());
		}
	}
}
