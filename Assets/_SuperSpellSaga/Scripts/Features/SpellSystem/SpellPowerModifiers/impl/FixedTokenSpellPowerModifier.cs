/*
 * Adds a fixed amount per chain link to the total spell power and leaves per-entry power
 * untouched.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl
{
  public class FixedTokenSpellPowerModifier : ISpellPowerModifier
  {
    private readonly ObscuredInt modifier;
    
    public ObscuredInt Modifier => modifier;

    public FixedTokenSpellPowerModifier(ObscuredInt modifier)
    {
      this.modifier = modifier;
    }

    public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower)
    {
      return SpellPowerModificationResult.Unchanged(spellPower);
    }

    public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
    {
      // Example: total 20, modifier 3 and ChainLength 4 give 32. The result is marked modified
      // even when modifier is zero.
      return SpellPowerModificationResult.Modified(totalSpellPower + modifier * spellChain.ChainLength);
    }
  }
}
