/*
 * Adds a level-scaled bonus per token to the total spell power of the chain led by a given spell's
 * grid entry. GridService counts tokens of the given definition on the owner's grid. When
 * isOpponentBased is set, it counts them instead on the grid of the single opponent that
 * PlayerService returns. The per-entry step is a pass-through.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class TokenBasedSpellPowerModifier : ISpellPowerModifier
  {
    private readonly SpellEntryAttachment spellEntryAttachment;
    private readonly TokenDefinition token;
    private readonly ObscuredInt modifier;
    private readonly bool isOpponentBased;

    public TokenBasedSpellPowerModifier(SpellEntryAttachment spellEntryAttachment, TokenDefinition token, int modifier, bool isOpponentBased)
    {
      this.spellEntryAttachment = spellEntryAttachment;
      this.token = token;
      this.modifier = modifier;
      this.isOpponentBased = isOpponentBased;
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
        SuperSpellPlayer processedPlayer = spellChain.Owner;

        // Uses GetOpponent, which yields one player, unlike the modifiers that loop over
        // GetOpponents.
        if (isOpponentBased)
        {
          processedPlayer = GlobalContext.GetService<PlayerService>()
            .GetOpponent(processedPlayer);
        }

        var grid = GlobalContext.GetModel<IGridModel>().GetGrid(processedPlayer);
        
        ObscuredInt count = GlobalContext.GetService<GridService>().GetTokenCount(grid, token);
        // With no matching tokens there is no bonus and the result is unchanged.
        if (count > 0)
        {
          // The per-token bonus comes from GetCalculatedPower with the spell's current level and
          // is recomputed on every call. Example: if that gives 5 and the grid holds 3 tokens, a
          // total of 20 becomes 35.
          ObscuredInt resultModifier = SpellDefinition.GetCalculatedPower(spellEntryAttachment.Spell.Level, modifier);
          return SpellPowerModificationResult.Modified(totalSpellPower + resultModifier * count);
        }
      }
      
      return SpellPowerModificationResult.Unchanged(totalSpellPower);
    }
  }
}
