/*
 * Adds the first chain entry's base power once to the per-spell power, always flagged modified,
 * and leaves the total unchanged. For example, a power of 4 with base power 3 gives 7.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
	public class DefaultSpellPowerModifier : ISpellPowerModifier
	{
		public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
		{
			ObscuredInt basePower = spellChain.First.Attachment.BasePower;
			return SpellPowerModificationResult.Modified(spellPower + basePower);
		}

		public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
		{
			return SpellPowerModificationResult.Unchanged(totalSpellPower);
		}
	}
}
