/*
 * Adds flat bonuses to spell power. In the per-entry step it adds the chain's first attachment
 * base power plus an optional fixed amount. In the total step it adds an optional amount per chain
 * entry. Both optional bonuses apply only when IsManaFilterMatch accepts the chain, which tests
 * the leading spell's definition against the meta filter passed to the constructor.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class FixedSpellPowerModifier : ISpellPowerModifier
  {
    private readonly ObscuredInt fixedModifier;
    private readonly ObscuredInt elementModifier;
    private readonly EEffectMetaInformation[] meta;

    public FixedSpellPowerModifier(ObscuredInt fixedModifier, ObscuredInt elementModifier, EEffectMetaInformation[] meta = null)
    {
      this.fixedModifier = fixedModifier;
      this.elementModifier = elementModifier;
      this.meta = meta;
    }

    public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
    {
      // The base power of the first attachment is added even when fixedModifier is zero or the
      // filter rejects the chain.
      int number = spellChain.First.Attachment.BasePower;

      // Example: spellPower 10, base power 5 and fixedModifier 3 with a matching filter give 18;
      // with a failing filter they give 15.
      if (fixedModifier != 0 && IsManaFilterMatch(spellChain))
      {
        number += fixedModifier;
      }
      
      return SpellPowerModificationResult.Modified(spellPower + number);
    }

    private bool IsManaFilterMatch(ISpellChain spellChain)
    {
      // A null or empty meta array means no filter. Only a SpellEntryAttachment whose definition
      // lacks the meta can fail, so any other attachment type passes.
      if (meta != null && meta.Length > 0)
      {
        if (spellChain.First.Attachment is SpellEntryAttachment spellEntryAttachment && !spellEntryAttachment.Spell.SpellDefinition.HasMeta(meta))
        {
          return false;
        }
      }

      return true;
    }

    public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
    {
      if (elementModifier != 0 && IsManaFilterMatch(spellChain))
      {
        // Example: elementModifier 2 on a chain of 4 entries adds 8 to the total.
        return SpellPowerModificationResult.Modified(totalSpellPower + elementModifier * spellChain.Entries.Count);
      }
      
      return SpellPowerModificationResult.Unchanged(totalSpellPower);
    }
  }
}
