/*
 * Stores the power value for a spirit token effect as a Unity asset. GetEffect creates a new
 * SpiritTokenEffect with it on every call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "TokenEffect_Spirit", menuName = "SuperSpellSaga/Tokens/Effects/Spirit")]
	public class SpiritTokenEffectDefinition : ATokenEffectDefinition
	{
		[SerializeField] private ObscuredInt power;

		public override ITokenEffect GetEffect()
		{
			return new SpiritTokenEffect(power);
		}
	}
}
