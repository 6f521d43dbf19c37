/*
 * Builds a heal effect: a SpellEffectSequence, built from an explicit list, holding a cloned heal
 * visual, the heal sound and a HealSpellEffect whose power comes from a LeveledPowerProvider. The
 * provider receives staticHealPower and healPowerMultiplier converted to plain ints, and this
 * conversion runs anew on every GetEffect call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Visuals.Analysis;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Scriptables.SpellAudio;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.PowerProviders;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_Heal", menuName = "SuperSpellSaga/Spells/Effects/Heal/Heal", order = 72)]
    public class HealSpellEffectDefinition : ASpellEffectDefinition
	{
		/// <summary>
		/// New assets start with multiplier 1 and static power 0; both reach LeveledPowerProvider
		/// unchanged apart from the int conversion.
		/// </summary>
		[SerializeField]
		private ObscuredInt healPowerMultiplier = 1;
        [SerializeField]
        private ObscuredInt staticHealPower = 0;
        [SerializeField]
		private PrefabVisualizer healVisualizer = default;
        [SerializeField]
        private SpellAudioDefinition healAudio = default;

		public override ISpellEffect GetEffect()
		{
			return new SpellEffectSequence(
				new List<ISpellEffect>{
					new VisualsSpawnerSpellEffect(healVisualizer.Clone()),
                    new AudioSpellEffect(healAudio),
					new HealSpellEffect(new LeveledPowerProvider((int)staticHealPower, (int)healPowerMultiplier)) });
		}
	}
}
