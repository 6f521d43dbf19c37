/*
 * Defines a token-timer asset that wraps the given selector in a SetTokenTimerSpellEffect along
 * with a serialized enable flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
	[CreateAssetMenu(fileName = "SpellEffect_SetTokenTimer", menuName = "SuperSpellSaga/Spells/Effects/Tokens/Set timer", order = 83)]
	public class SetTokenTimerSpellEffectDefinition : ATokenTimerSpellEffectDefinition
	{
		/// <summary>
		/// Defaults to false and is passed unchanged to SetTokenTimerSpellEffect for every build.
		/// </summary>
		[SerializeField] private ObscuredBool setTimerEnabled = false;

		/// <summary>
		/// Selection is left to the caller; this override only adds the flag.
		/// </summary>
		protected override ISpellEffect GetTokenTimerSpellEffect(IGridEntrySelector selector)
		{
			return new SetTokenTimerSpellEffect(selector, setTimerEnabled);
		}
	}
}
