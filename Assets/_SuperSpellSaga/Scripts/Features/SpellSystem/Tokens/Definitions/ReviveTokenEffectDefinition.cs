/*
 * Stores the settings for a revive token effect as a Unity asset. GetEffect creates a new
 * ReviveTokenEffect from reviveHealth and delayInTicks on every call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "TokenEffect_Revive", menuName = "SuperSpellSaga/Tokens/Effects/Revive")]
	public class ReviveTokenEffectDefinition : ATokenEffectDefinition
	{
		[SerializeField] private ObscuredInt reviveHealth;
		/// <summary>
		/// Has no initializer, so it is 0 on a new asset; what a zero delay means is decided by
		/// ReviveTokenEffect.
		/// </summary>
		[SerializeField] private ObscuredInt delayInTicks;

		public override ITokenEffect GetEffect()
		{
			return new ReviveTokenEffect(reviveHealth, delayInTicks);
		}
	}
}
