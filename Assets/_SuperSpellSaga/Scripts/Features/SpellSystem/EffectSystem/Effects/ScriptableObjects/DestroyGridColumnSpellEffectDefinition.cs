/*
 * Builds a grid-destruction effect that hands a RandomColumnGridEntrySelector, the configured mana
 * type and the Effect destruction source to DestroyGridEntriesSpellEffect. A new selector is
 * created on every GetEffect call, so built effects never share a selector instance.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects
{
	[CreateAssetMenu(fileName = "SpellEffect_DestroyGridColumn", menuName = "SuperSpellSaga/Spells/Effects/Destroy/Grid column", order = 71)]
    public class DestroyGridColumnSpellEffectDefinition : ASpellEffectDefinition
	{
		[SerializeField]
		private ManaDefinition manaType = default;

		public override ISpellEffect GetEffect()
		{
			return new DestroyGridEntriesSpellEffect(new RandomColumnGridEntrySelector(), manaType, EDestructionSources.Effect);
		}
	}
}
