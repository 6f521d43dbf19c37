/*
 * Multiplies a chain's total spell power when the chain starts with a given spell attachment and
 * any opponent has an active spell effect according to the active spell effect model. Per-entry
 * power passes through unchanged.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class SpellBreakSpellPowerModifier : ISpellPowerModifier
  {
    private readonly SpellEntryAttachment spellEntryAttachment;
    private readonly ObscuredInt modifier;

    public SpellBreakSpellPowerModifier(SpellEntryAttachment spellEntryAttachment, ObscuredInt modifier)
    {
      this.modifier = modifier;
      this.spellEntryAttachment = spellEntryAttachment;
    }

    public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
    {
      return SpellPowerModificationResult.Unchanged(spellPower);
    }

    public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
    {
      // The first attachment is compared by reference, and the effect model is fetched only for a
      // chain that matches.
      if (spellChain.First.Attachment == spellEntryAttachment)
      {
        var activeSpellEffectModel = GlobalContext.GetModel<IActiveSpellEffectModel>();
        
        foreach (var opponent in GlobalContext.GetService<PlayerService>().GetOpponents(spellChain.Owner))
        {
          // The first opponent with an active effect triggers the return, so the modifier is
          // applied once however many opponents qualify.
          if (activeSpellEffectModel.HasActiveSpellEffect(opponent) && spellChain.First.Attachment is SpellEntryAttachment)
          {
            // Example: total 6 with modifier 3 gives 18.
            return SpellPowerModificationResult.Modified(totalSpellPower * modifier);
          } 
        }
      }
      
      return SpellPowerModificationResult.Unchanged(totalSpellPower);
    }
  }
}
