/*
 * Carries the upgrade result that SpellUpgradeDialog reads in OnOpen to fill and run its sequence.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellUpgrade {
  public class SpellUpgradeDialogContext : IDialogContext {
    public SpellUpgradeResult UpgradeResult { get; set; }
  }
}
