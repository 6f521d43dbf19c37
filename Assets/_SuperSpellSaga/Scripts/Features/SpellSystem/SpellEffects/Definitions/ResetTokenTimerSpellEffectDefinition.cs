/*
 * Defines a token-timer asset whose only job is to wrap the selector it receives in a
 * ResetTokenTimerSpellEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_ResetTokenTimer", menuName = "SuperSpellSaga/Spells/Effects/Tokens/Reset timer", order = 82)]
	public class ResetTokenTimerSpellEffectDefinition : ATokenTimerSpellEffectDefinition
	{
		/// <summary>
		/// The selector is passed through unchanged, so the calling code alone decides which
		/// entries get their timer reset.
		/// </summary>
		protected override ISpellEffect GetTokenTimerSpellEffect(IGridEntrySelector selector)
		{
			return new ResetTokenTimerSpellEffect(selector);
		}
	}
}
