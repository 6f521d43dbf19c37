/*
 * Boosts the total spell power of a chain led by one specific spell attachment, according to how
 * many spells of the listed categories sit on the chain owner's grid. Each matching grid spell
 * adds the unmodified total times (modifier minus one). The bonus therefore stacks additively from
 * the unmodified value instead of compounding on the already modified total.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class GridSpellsSpellPowerModifier : ISpellPowerModifier
  {
    private readonly SpellEntryAttachment spellEntryAttachment;
    private readonly ObscuredInt modifier;
    private readonly SpellCategoryDefinition[] cateogries;

    public GridSpellsSpellPowerModifier(SpellEntryAttachment spellEntryAttachment, ObscuredInt modifier, SpellCategoryDefinition[] cateogries )
    {
      this.modifier = modifier;
      this.cateogries = cateogries;
      this.spellEntryAttachment = spellEntryAttachment;
    }

    public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
    {
      return SpellPowerModificationResult.Unchanged(spellPower);
    }

    public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
    {
      // Starts from the incoming total and leaves HasBeenModified unset until a matching spell is
      // found.
      var result = new SpellPowerModificationResult { Power = totalSpellPower };

      if (spellChain.First.Attachment == spellEntryAttachment)
      {
        foreach (var entry in GlobalContext.GetModel<Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.IGridModel>().GetGrid(spellChain.Owner).GetEntries())
        {
          if (entry.Attachment is SpellEntryAttachment spellEntryAttach)
          {
            foreach (var category in cateogries)
            {
              // Categories are compared by Id. A category listed twice in the array counts a
              // matching spell twice.
              if (category.Id == spellEntryAttach.Spell.SpellDefinition.Category.Id)
              {
                // Example: unmodified total 10, current total 12, modifier 2 and three matching
                // spells give 12 + 3 * 10 = 42. A modifier of 1 adds nothing but still marks the
                // result modified.
                result.Power += unmodifiedTotalSpellPower * (modifier - 1);
                result.HasBeenModified = true;
              }
            }
          }
        }
      }

      return result;
    }
  }
}
