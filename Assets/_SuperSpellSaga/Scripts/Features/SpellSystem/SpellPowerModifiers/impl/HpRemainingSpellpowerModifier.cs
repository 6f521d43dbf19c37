/*
 * Multiplies the total spell power of the chain led by a given spell's grid entry while the chain
 * owner's hitpoints are at or below a threshold. The threshold is not maxHitpoints itself but the
 * value SpellDefinition.GetCalculatedPower derives from it and the spell's level.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class HpRemainingSpellpowerModifier : ISpellPowerModifier
  {
    private readonly SpellEntryAttachment spellEntryAttachment;
    private readonly ObscuredInt maxHitpoints;
    private readonly ObscuredInt powerMultiplier;

    public HpRemainingSpellpowerModifier(SpellEntryAttachment spellEntryAttachment , ObscuredInt maxHitpoints, ObscuredInt powerMultiplier)
    {
      this.spellEntryAttachment = spellEntryAttachment;
      this.maxHitpoints = maxHitpoints;
      this.powerMultiplier = powerMultiplier;
    }

    public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
    {
      return SpellPowerModificationResult.Unchanged(spellPower);
    }

    public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
    {
      // The threshold is recomputed from the spell's current level on every call, and both the
      // hitpoint and the leading-entry conditions must hold.
      if (SpellDefinition.GetCalculatedPower(spellEntryAttachment.Spell.Level , maxHitpoints) >= spellChain.Owner.Hitpoints && spellChain.First.Id == spellEntryAttachment.GridEntry.Id)
      {
        // Mathf.Max turns a negative product into zero. Example: total 7 with powerMultiplier 3
        // gives 21.
        return SpellPowerModificationResult.Modified(UnityEngine.Mathf.Max(0, totalSpellPower * powerMultiplier));
      }
      
      return SpellPowerModificationResult.Unchanged(totalSpellPower);
    }
  }
}
