/*
 * Stores the token for a spawn-triggered timer reset as a Unity asset. GetEffect creates a new
 * ResetTimerOnTokenSpawnTokenEffect on every call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "TokenEffect_Token Spawn", menuName = "SuperSpellSaga/Tokens/Effects/Timer/Token Spawn")]
	public class ResetTimerOnTokenSpawnTokenDefinition : ATokenEffectDefinition
	{
		/// <summary>
		/// Passed by reference; an unassigned field reaches the effect as null.
		/// </summary>
		[SerializeField] private TokenDefinition resetToken;

		public override ITokenEffect GetEffect()
		{
			return new ResetTimerOnTokenSpawnTokenEffect(resetToken);
		}
	}
}
