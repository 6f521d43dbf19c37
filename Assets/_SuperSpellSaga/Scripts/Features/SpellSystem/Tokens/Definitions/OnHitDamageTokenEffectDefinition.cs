/*
 * Stores the settings for an on-hit damage token effect as a Unity asset. GetEffect creates a new
 * OnHitDamageTokenEffect from these five fields on every call, so two callers never share one
 * effect instance.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "TokenEffect_OnHitDamage", menuName = "SuperSpellSaga/Tokens/Effects/OnHit Damage")]
	public class OnHitDamageTokenEffectDefinition : ATokenEffectDefinition
	{
		/// <summary>
		/// ObscuredInt and ObscuredBool from CodeStage AntiCheat hold their values in obscured form
		/// in memory and convert implicitly to int and bool when passed to the effect constructor.
		/// </summary>
		[SerializeField] private ObscuredInt damage;
		/// <summary>
		/// Defaults to 100 for new assets; the value is passed on unchanged, so
		/// OnHitDamageTokenEffect decides its valid range.
		/// </summary>
		[SerializeField] private ObscuredInt chance     = 100;
		[SerializeField] private ObscuredBool resetTokenTimerOnHit;
		[SerializeField] private ObscuredBool resetsTokenTimerOnTokenDamage;
		[SerializeField] private ObscuredBool acceptOpponentDamageOnly;

		public override ITokenEffect GetEffect()
		{
			return new OnHitDamageTokenEffect(damage, chance, resetTokenTimerOnHit, resetsTokenTimerOnTokenDamage, acceptOpponentDamageOnly);
		}
	}
}
