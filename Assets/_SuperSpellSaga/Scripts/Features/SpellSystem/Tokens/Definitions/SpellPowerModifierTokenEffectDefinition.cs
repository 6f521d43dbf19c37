/*
 * Stores a flat spell power change as a Unity asset. GetEffect creates a new
 * LeveledSpellPowerModifierTokenEffect from the two modifiers and the meta tags on every call.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
	[CreateAssetMenu(fileName = "TokenEffect_SpellPowerModifier", menuName = "SuperSpellSaga/Tokens/Effects/Modify spell power")]
	public class SpellPowerModifierTokenEffectDefinition : ATokenEffectDefinition
	{
		/// <summary>
		/// Both modifiers default to 0 and are passed on unchanged. How modifier and
		/// elementModifier differ, and how meta limits them, is decided by
		/// LeveledSpellPowerModifierTokenEffect.
		/// </summary>
		[SerializeField] private ObscuredInt modifier = 0;
		[SerializeField] private ObscuredInt elementModifier = 0;
		[SerializeField] private EEffectMetaInformation[] meta;

		public override ITokenEffect GetEffect()
		{
			return new LeveledSpellPowerModifierTokenEffect(modifier, elementModifier, meta);
		}
	}
}
