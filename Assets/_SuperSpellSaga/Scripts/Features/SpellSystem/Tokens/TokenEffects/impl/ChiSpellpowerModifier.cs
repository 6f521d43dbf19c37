/*
 * A spell power modifier with two stages: each spell power in a chain gets the first entry's base
 * power added, and the chain total is then scaled by multiplier over divisor.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
	public class ChiSpellpowerModifier : ISpellPowerModifier
	{
		private readonly ObscuredInt multiplier;
		private readonly ObscuredInt divisor;

		public ChiSpellpowerModifier(ObscuredInt multiplier, ObscuredInt divisor)
		{
			this.multiplier = multiplier;
			this.divisor = divisor;
		}

		public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
		{
			// For example, if the first entry's base power is 4, a power of 10 becomes 14.
			return SpellPowerModificationResult.Modified(spellPower + spellChain.First.Attachment.BasePower);
		}

		public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
		{
			// Multiplying before dividing keeps precision in integer math: a total of 25 with
			// multiplier 3 and divisor 2 gives 75 / 2 = 37. The divisor must not be 0, because
			// integer division by zero throws.
			return SpellPowerModificationResult.Modified(totalSpellPower * multiplier / divisor);
		}
	}
}
