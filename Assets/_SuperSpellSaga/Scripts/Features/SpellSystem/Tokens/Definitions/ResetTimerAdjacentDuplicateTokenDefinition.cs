/*
 * Stores the tick count for the adjacent-duplicate timer effect as a Unity asset. GetEffect
 * creates a new ResetTimerAdjacentDuplicateTokenEffect with that count on every call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "TokenEffect_AdjacentDuplicate", menuName = "SuperSpellSaga/Tokens/Effects/Timer/Adjacent Duplicate")]
	public class ResetTimerAdjacentDuplicateTokenDefinition : ATokenEffectDefinition
	{
		/// <summary>
		/// Defaults to 1 for new assets and is passed on unchanged.
		/// </summary>
		[SerializeField] private ObscuredInt ticks = 1;

		public override ITokenEffect GetEffect()
		{
			return new ResetTimerAdjacentDuplicateTokenEffect(ticks);
		}
	}
}
