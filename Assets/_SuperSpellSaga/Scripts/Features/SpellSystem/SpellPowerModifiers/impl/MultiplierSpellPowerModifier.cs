/*
 * Scales a chain's total spell power by multiplier over divisor, optionally capped by a
 * level-scaled bonus, and adds the first attachment's base power in the per-entry step. The cap
 * applies only after SetTokenLevel has stored a positive level. Until then tokenLevel stays -1 and
 * the multiplied value is uncapped, so the level has to be set before the total step for the cap
 * to act.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class MultiplierSpellPowerModifier : ISpellPowerModifier, ITokenLevelBasedModifier
  {
    private readonly ObscuredInt multiplier;
    private readonly ObscuredInt divisor;
    private readonly ObscuredInt cap;
    private readonly EEffectMetaInformation[] meta;
    /// <summary>
    /// -1 marks that no level has been set; the cap check requires a value above zero.
    /// </summary>
    private ObscuredInt tokenLevel = -1;

    public MultiplierSpellPowerModifier(ObscuredInt multiplier, ObscuredInt divisor, ObscuredInt cap, EEffectMetaInformation[] meta = null)
    {
      this.multiplier = multiplier;
      this.divisor = divisor;
      this.cap = cap;
      this.meta = meta;
    }

    public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
    {
      ObscuredInt basePower = spellChain.First.Attachment.BasePower;
      
      return SpellPowerModificationResult.Modified(spellPower + basePower);
    }

    public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
    {
      // With a non-empty meta filter, a chain led by anything other than a SpellEntryAttachment
      // with matching meta keeps its total unchanged.
      if (meta != null && meta.Length > 0 && (!(spellChain.First.Attachment is SpellEntryAttachment sea) || !sea.Spell.SpellDefinition.HasMeta(meta)))
      {
        return SpellPowerModificationResult.Unchanged(totalSpellPower);
      }

      // Multiplies before dividing, so integer division truncates only once. Example: total 10,
      // multiplier 3 and divisor 2 give 30 / 2 = 15. A divisor of 0 or 1 is skipped.
      int cappedPower = totalSpellPower * multiplier;
      if (divisor > 1)
      {
        cappedPower = cappedPower / divisor;
      }
      
      if (cap > 0 && tokenLevel > 0)
      {
        // Example: if the level-scaled bonus is 4, a total of 10 can grow to at most 14, so the 15
        // above is cut to 14.
        int bonus = SpellDefinition.GetCalculatedPower(tokenLevel, cap);  
        int maxNewPower = totalSpellPower + bonus;
        if (cappedPower > maxNewPower)
        {
          cappedPower = maxNewPower;
        }
      }
      return SpellPowerModificationResult.Modified(Mathf.Max(cappedPower, 1)); // never have a total spell power of 0 to prevent an invalid state
    }

    public void SetTokenLevel(ObscuredInt tokenLevel)
    {
      this.tokenLevel = tokenLevel;
    }
  }
}
