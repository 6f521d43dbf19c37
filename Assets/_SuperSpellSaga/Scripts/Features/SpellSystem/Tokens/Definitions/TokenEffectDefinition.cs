/*
 * Asset definitions whose GetEffect builds a new token effect on each call. The water definition
 * takes no settings. The trap definition passes its serialized damage, destroy delay and damage
 * delay, which default to 1, 0 and 0 ticks.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "TokenEffect_Water", menuName = "SuperSpellSaga/Tokens/Effects/Water")]
	public class WaterTokenEffectDefinition : ATokenEffectDefinition
	{
		public override ITokenEffect GetEffect()
		{
			return new WaterTokenEffect();
		}
	}

	[CreateAssetMenu(fileName = "TokenEffect_Trap", menuName = "SuperSpellSaga/Tokens/Effects/Trap")]
	public class TrapTokenEffectDefinition : ATokenEffectDefinition
	{
		/// <summary>
		/// These defaults apply only to new assets; values saved in an asset override them.
		/// </summary>
		[SerializeField] private ObscuredInt damage = 1;
		[SerializeField] private ObscuredInt destroyDelayTicks = 0;
		[SerializeField] private ObscuredInt damageDelayTicks = 0;
		
		public override ITokenEffect GetEffect()
		{
			return new TrapTokenEffect(damage, destroyDelayTicks, damageDelayTicks);
		}
	}
}
