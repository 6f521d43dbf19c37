/*
 * Editor context-menu helper that opens the spell upgrade dialog with made-up data. It copies a
 * random spell from the list and can replace its detail entries with random categories. It then
 * wraps the spell in a SpellVO owned by a spell tree on the active hero and dispatches the dialog
 * with the configured levels and fixed XP.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using SpellDefinition = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs.SpellDefinition;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellUpgrade {
  public class SpellUpgradeDebugger : MonoBehaviour {
    /// <summary>
    /// Shown as old and new level; CollectValues in the dialog compares powers at these two levels.
    /// </summary>
    [SerializeField] private int previousSpellLevel;
    [SerializeField] private int newSpellLevel;
    [SerializeField] private SpellDefinition[] spells;
    [SerializeField] private SpellTreeDefinition spellTreeDefinition;

    /// <summary>
    /// When set, the copied spell's detail entries are replaced by detailEntries random picks from
    /// categoriesToUse.
    /// </summary>
    [SerializeField] private bool fakeDetails;
    [SerializeField] private int detailEntries = 3;
    [SerializeField] private SpellDetailsCategoryDefinition[] categoriesToUse;

    [ContextMenu("Debug it")]
    public void DebugIt() {
      var spellTreeSpell = new SpellTreeSpell();

      // Instantiate copies the spell asset, so clearing its detail entries below leaves the asset
      // itself untouched. Random.Range with ints excludes the upper bound, so the index runs from
      // 0 to Length-1.
      SpellDefinition spellDefinition = Instantiate(spells[Random.Range(0, spells.Length)]);
      if (fakeDetails) {
        spellDefinition.Description.DetailEntries.Clear();

        for (var i = 0; i < detailEntries; i++) {
          SpellDetailsCategoryDefinition entry = categoriesToUse[Random.Range(0, categoriesToUse.Length)];

          // Every fake entry gets the same fixed value string.
          spellDefinition.Description.DetailEntries.Add(SpellDetailsEntry.Create(entry, "42"));
        }
      }
      spellTreeSpell.spell = spellDefinition;
      
      var spell = new SpellVO("dummy", spellTreeSpell);
      spell.Owner = new SpellTreeVO(spellTreeDefinition);
      // Needs a loaded game state with an active hero, since the dialog reads hero name and skin
      // through this owner chain.
      spell.Owner.Owner = GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;
      spell.Level = 1;
      spell.SpellPoints = 30;

      var dialogContext = new SpellUpgradeDialogContext();
      dialogContext.UpgradeResult = new SpellUpgradeResult();
      dialogContext.UpgradeResult.Spell = spell;
      dialogContext.UpgradeResult.PreviousSpellLevel = previousSpellLevel;
      dialogContext.UpgradeResult.NewSpellLevel = newSpellLevel;
      dialogContext.UpgradeResult.EarnedHeroXp = 120;

      // The dialog reads this context in OnOpen.
      GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellUpgradeDialog>(dialogContext);
    }
  }
}
