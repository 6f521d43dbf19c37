/*
 * Stores the settings for a spell power multiplier token effect as a Unity asset. GetEffect wraps
 * a new MultiplierSpellPowerModifier, built from multiplier, divisor, cap and meta, in a new
 * SpellPowerModifierTokenEffect on every call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "TokenEffect_PercentualSpellPowerModifier", menuName = "SuperSpellSaga/Tokens/Effects/Multiply Spellpower")]
	public class PercentualSpellPowerModifierTokenEffectDefinition : ATokenEffectDefinition
	{
		[SerializeField] private ObscuredInt multiplier;
		/// <summary>
		/// Defaults to 1 for new assets. It is handed to MultiplierSpellPowerModifier as is, so a
		/// zero entered in the inspector reaches the modifier unchecked.
		/// </summary>
		[SerializeField] private ObscuredInt divisor = 1;
		/// <summary>
		/// Defaults to -1 for new assets; its meaning is decided by MultiplierSpellPowerModifier,
		/// not here.
		/// </summary>
		[SerializeField] private ObscuredInt cap     = -1;
		[SerializeField] private EEffectMetaInformation[] meta;

		public override ITokenEffect GetEffect()
		{
			return new SpellPowerModifierTokenEffect(new MultiplierSpellPowerModifier(multiplier, divisor, cap, meta));
		}
	}
}
