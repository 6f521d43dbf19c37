/*
 * Turns an ordered list of effect definitions into one SpellEffectSequence and carries over the
 * abortOnFailure setting. Each child definition's GetEffect is called once per build.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_Sequence", menuName = "SuperSpellSaga/Spells/Effects/Sequence", order = 83)]
	public class SequenceSpellEffectDefinition : ASpellEffectDefinition
	{
		/// <summary>
		/// List order is the order of the built sequence.
		/// </summary>
		[SerializeField] private List<ASpellEffectDefinition> effects;

		[SerializeField] private bool abortOnFailure = false;

		public override ISpellEffect GetEffect()
		{
			// Sized to effects.Count, since exactly one effect is added per definition.
			var spellEffects = new List<ISpellEffect>(effects.Count);

			foreach (ASpellEffectDefinition effect in effects)
			{
				spellEffects.Add(effect.GetEffect());
			}

			// AbortOnFailure is set in the initializer after the sequence is constructed; it
			// defaults to false.
			return new SpellEffectSequence(spellEffects) {AbortOnFailure = abortOnFailure};
		}
	}
}
