/*
 * Turns a token's level into a spell power bonus. On attach, both base values are scaled by the
 * token's level and wrapped in a FixedSpellPowerModifier, which is added to the token's
 * SpellPowerModifiers list. A full detach removes that same instance again.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Signals.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects
{
	public class LeveledSpellPowerModifierTokenEffect : ATokenEffect
	{
		private readonly ObscuredInt fixedModifier;
		private readonly ObscuredInt elementModifier;
		private readonly EEffectMetaInformation[] meta;
		/// <summary>
		/// Holds the exact instance added on attach so Detach can remove it by reference; it is
		/// rebuilt on every attach, so a changed TokenLevel takes effect on re-attach.
		/// </summary>
		private ISpellPowerModifier modifier;

		public LeveledSpellPowerModifierTokenEffect(ObscuredInt fixedModifier, ObscuredInt elementModifier, EEffectMetaInformation[] meta = null)
		{
			this.fixedModifier = fixedModifier;
			this.elementModifier = elementModifier;
			this.meta = meta;
		}

		protected override void AttachTo(TokenEntryAttachment token)
		{
			// Both values are scaled by the same level through SpellDefinition.GetCalculatedPower;
			// meta is passed through unchanged and may be null.
			ObscuredInt fixedMod = SpellDefinition.GetCalculatedPower(token.TokenLevel, fixedModifier);
			ObscuredInt elemMod = SpellDefinition.GetCalculatedPower(token.TokenLevel, elementModifier);
			modifier = new FixedSpellPowerModifier(fixedMod, elemMod, meta);
			token.SpellPowerModifiers.Add(modifier);
		}

		protected override void Detach(bool isCleanupOnly)
		{
			// A cleanup-only detach leaves the modifier in the token's list.
			if (!isCleanupOnly)
			{
				token.SpellPowerModifiers.Remove(modifier);
			}
			base.Detach(isCleanupOnly);
		}
	}
}
