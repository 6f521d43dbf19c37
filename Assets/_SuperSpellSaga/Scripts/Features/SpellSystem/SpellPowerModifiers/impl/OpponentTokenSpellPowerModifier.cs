/*
 * Multiplies a chain's total spell power when the chain is led by a given spell's grid entry and
 * an opponent's grid holds a number of matching tokens between minCount and maxCount. A null token
 * definition lets every token count. Opponents are checked in order and the first one in range
 * decides, so the multiplier is applied at most once.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class OpponentTokenSpellPowerModifier : ISpellPowerModifier
  {
    private readonly TokenDefinition token;
    private readonly ObscuredInt minCount;
    private readonly ObscuredInt maxCount;
    private readonly ObscuredInt multiplier;
    private readonly SpellEntryAttachment spellEntryAttachment;


    public OpponentTokenSpellPowerModifier(TokenDefinition token, ObscuredInt minCount, ObscuredInt maxCount, ObscuredInt multiplier, SpellEntryAttachment spellEntryAttachment)
    {
      this.token = token;
      this.minCount = minCount;
      this.maxCount = maxCount;
      this.multiplier = multiplier;
      this.spellEntryAttachment = spellEntryAttachment;
    }
    
    public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
    {
      return SpellPowerModificationResult.Unchanged(spellPower);
    }

    public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
    {
      // The chain is matched by the Id of its first entry against the attachment's grid entry.
      if (spellChain.First.Id == spellEntryAttachment.GridEntry.Id)
      {
        foreach (var opponent in GlobalContext.GetService<PlayerService>().GetOpponents(spellChain.Owner))
        {
          var grid = GlobalContext.GetModel<IGridModel>().GetGrid(opponent);
          // Opponents whose grids hold fewer entries than minCount are skipped before their tokens
          // are counted.
          if (grid.GetEntryCount() >= minCount)
          {
            ObscuredInt count = 0;
            foreach (GridEntry entry in grid.GetEntries())
            {
              if (entry.Attachment is TokenEntryAttachment attachment)
              {
                // A null token counts tokens of any definition; otherwise definitions are compared
                // by Id.
                if (token == null || token.Id == attachment.Definition.Id)
                {
                  count++;
                }
              }
            }

            // Both bounds are inclusive. Example: minCount 2, maxCount 4 and three matching tokens
            // turn a total of 9 with multiplier 2 into 18. Five tokens leave the total unchanged
            // unless a later opponent is in range.
            if (count >= minCount && count <= maxCount)
            {
              return SpellPowerModificationResult.Modified(totalSpellPower * multiplier);  
            }
          }
        }
      }
      
      return SpellPowerModificationResult.Unchanged(totalSpellPower);
    }
  }
}
