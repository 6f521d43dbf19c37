/*
 * Multiplies a chain's total spell power when the chain is led by the grid entry holding a given
 * spell attachment and the owner's hitpoints are at least those of some opponent. Per-entry power
 * is not changed.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class HpAdvantageSpellPowerModifier : ISpellPowerModifier
  {
    private readonly ObscuredInt multiplier;
    private readonly SpellEntryAttachment spellEntryAttachment;

    public HpAdvantageSpellPowerModifier(ObscuredInt multiplier, SpellEntryAttachment spellEntryAttachment)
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
      // The chain is matched by grid entry Id, comparing its first entry with the attachment's
      // GridEntry, rather than by attachment reference.
      if (spellChain.First.Id == spellEntryAttachment.GridEntry.Id)
      {
        foreach (var opponent in GlobalContext.GetService<PlayerService>().GetOpponents(spellChain.Owner))
        {
          // Returns on the first opponent the owner ties or leads, so the multiplier is applied
          // once however many opponents qualify. Example: owner 30 HP against an opponent with 30
          // HP, total 8 and multiplier 2 give 16. With no opponents the total is unchanged.
          if (spellChain.Owner.Hitpoints >= opponent.Hitpoints)
          {
            return SpellPowerModificationResult.Modified(totalSpellPower * multiplier);
          }
        }
      }
      
      return SpellPowerModificationResult.Unchanged(totalSpellPower);
    }
  }
}
