/*
 * Caps the chain total at the chain owner's hitpoints. This applies only when the chain's first
 * attachment is the stored spell entry, compared by reference; for any other chain the total
 * passes through unchanged.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
	public class EnergyLimitSpellPowerModifier : ISpellPowerModifier
	{
		private readonly SpellEntryAttachment spellEntryAttachment;
		
		public EnergyLimitSpellPowerModifier(SpellEntryAttachment spellEntryAttachment)
		{
			this.spellEntryAttachment = spellEntryAttachment;
		}
		
		public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
		{
			return SpellPowerModificationResult.Unchanged(spellPower);
		}
		
		public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
		{
			if (spellChain.First.Attachment == spellEntryAttachment)
			{
				// Total 15 with 9 hitpoints gives 9, flagged modified; total 6 with 9 hitpoints
				// stays 6 and FromPowerDelta reports it as unmodified.
				return SpellPowerModificationResult.FromPowerDelta(totalSpellPower, Mathf.Min(totalSpellPower, spellChain.Owner.Hitpoints));
			}
			
			return SpellPowerModificationResult.Unchanged(totalSpellPower);
		}
	}
}
