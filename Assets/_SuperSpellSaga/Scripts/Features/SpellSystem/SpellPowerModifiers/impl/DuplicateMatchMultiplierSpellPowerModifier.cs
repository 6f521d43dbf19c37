/*
 * Leaves per-spell power alone and acts only on the chain total. It applies when the chain starts
 * with a spell entry that is a different attachment from the stored one but has the same spell
 * definition Id. In that case it adds the unmodified total times the multiplier: total 12,
 * unmodified 10 and multiplier 2 give 32.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
	public class DuplicateMatchMultiplierSpellPowerModifier : ISpellPowerModifier
	{
		private readonly ObscuredInt multiplier;
		private readonly SpellEntryAttachment spellEntryAttachment;
		
		public DuplicateMatchMultiplierSpellPowerModifier(ObscuredInt multiplier, SpellEntryAttachment spellEntryAttachment)
		{
			this.multiplier = multiplier;
			this.spellEntryAttachment = spellEntryAttachment;
		}
		
		public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
		{
			return SpellPowerModificationResult.Unchanged(spellPower);
		}
		
		public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
		{
			// Reference inequality excludes the very entry this modifier was built with, so only
			// another entry of the same spell triggers the bonus.
			if (spellChain.First.Attachment != spellEntryAttachment)
			{
				// Attachments that are not SpellEntryAttachment fail the pattern match and fall
				// through to Unchanged.
				if (spellChain.First.Attachment is SpellEntryAttachment spellEntry && spellEntry.Spell.SpellDefinition.Id == spellEntryAttachment.Spell.SpellDefinition.Id)
				{
					return SpellPowerModificationResult.Modified(totalSpellPower + (unmodifiedTotalSpellPower * multiplier));
				}
			}
			
			return SpellPowerModificationResult.Unchanged(totalSpellPower);
		}
	}
}
