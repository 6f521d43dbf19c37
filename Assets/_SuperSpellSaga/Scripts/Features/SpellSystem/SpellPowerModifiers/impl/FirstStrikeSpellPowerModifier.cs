/*
 * Multiplies a chain's total spell power only when the chain starts with one specific spell
 * attachment and the match damage model has no latest damage result for the configured category.
 * Per-entry power passes through unchanged.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class FirstStrikeSpellPowerModifier : ISpellPowerModifier
  {
    private readonly SpellEntryAttachment spellEntryAttachment;
    private readonly SpellCategoryDefinition category;
    private readonly ObscuredInt modifier;
    
    public FirstStrikeSpellPowerModifier(SpellEntryAttachment spellEntryAttachment, SpellCategoryDefinition category, ObscuredInt modifier)
    {
      this.modifier = modifier;
      this.spellEntryAttachment = spellEntryAttachment;
      this.category = category;
    }

    public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
    {
      return SpellPowerModificationResult.Unchanged(spellPower);
    }

    public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
    {
      // The total stays unchanged in two cases: a different first attachment, compared by
      // reference, or any non-null result from GetLatestDamageResult for this category.
      if (spellChain.First.Attachment != spellEntryAttachment ||
          GlobalContext.GetModel<IMatchDamageModel>().GetLatestDamageResult(null, category, true) != null)
      {
        return SpellPowerModificationResult.Unchanged(totalSpellPower);
      }

      // Example: a total of 12 with modifier 2 becomes 24. A modifier of 1 keeps the number but
      // the result is still flagged as modified.
      return SpellPowerModificationResult.Modified(totalSpellPower * modifier);
    }
  }
}
