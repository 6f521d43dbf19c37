/*
 * Adds the first chain entry's base power, scaled by a fixed count, to the per-spell power, and
 * leaves the chain total as it is. With base power 3, bonusManaCards 2 and power 5,
 * ModifySpellPower returns 11, flagged modified.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
	public class BonusManaSpellPowerModifier : ISpellPowerModifier
	{
		private readonly ObscuredInt bonusManaCards;
			
		public BonusManaSpellPowerModifier(ObscuredInt bonusManaCards)
		{
			this.bonusManaCards = bonusManaCards;
		}
		
		/// <summary>
		/// Reports modified even when bonusManaCards is 0 and the power is unchanged.
		/// </summary>
		public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
		{
			ObscuredInt bonusPower = spellChain.First.Attachment.BasePower * bonusManaCards;
			return SpellPowerModificationResult.Modified(spellPower + bonusPower);
		}

		public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
		{
			return SpellPowerModificationResult.Unchanged(totalSpellPower);
		}
	}
}
