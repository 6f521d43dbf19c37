/*
 * Builds an effect that destroys matching spell entries on the grid and spawns a replacement spell
 * at each spot that was cleared. GetEffect wires a destroy step into
 * OnSpellEffectSuccessfullSpellEffect and hands it CreateReplacementSpellEffect as a callback.
 * That callback receives the destroy step's result, so the coordinates and candidate spells are
 * only known once the destroy has run, not when the asset is read. The replacement pool is limited
 * by spellTrees and manaFilter, and destruction by destructionManaTypes and count.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
  [CreateAssetMenu(fileName = "SpellEffect_ReplaceSpell", menuName = "SuperSpellSaga/Spells/Effects/Replace Spell", order = 82)]
  public class ReplaceSpellSpellEffectDefinition : ASpellEffectDefinition
  {
    /// <summary>
    /// Passed to DestroyGridEntriesSpellEffect together with destructionSource; it plays no part in
    /// choosing which entries are destroyed.
    /// </summary>
    [SerializeField] private ManaDefinition      manaType;
    /// <summary>
    /// Only spell entries whose mana is in this list can be selected for destruction.
    /// </summary>
    [SerializeField] private ManaDefinition[]    destructionManaTypes;
    [SerializeField] private EDestructionSources destructionSource;
    [SerializeField] private SpellTreeDefinition[] spellTrees;
    [SerializeField] private ManaDefinition      manaFilter;
    /// <summary>
    /// Upper limit on how many matching entries are destroyed, so at most this many replacements
    /// are spawned.
    /// </summary>
    [SerializeField] private ObscuredInt         count;

    public override ISpellEffect GetEffect()
    {
      // The selector chain is read from the inside out: SpellGridEntrySelector feeds the mana
      // filter, and the filter feeds the count cap, so the cap counts only entries that already
      // passed the filter.
      return new OnSpellEffectSuccessfullSpellEffect(
        new DestroyGridEntriesSpellEffect(
          new MaximalAmountGridEntrySelectorDecorator(
            new FilteredGridEntrySelectorDecorator(
              new SpellGridEntrySelector(),
              new ManaTypeGridEntryFilter(destructionManaTypes)
            ),
            count
          ),
          manaType,
          destructionSource
        ),
        CreateReplacementSpellEffect
      );
    }

    /// <summary>
    /// Returns EmptySpellEffect when the result is not a DestroyEntriesSpellEffectResult or when no
    /// entry was destroyed, so the follow-up is always a valid effect.
    /// </summary>
    private ISpellEffect CreateReplacementSpellEffect(ISpellEffectResult spellEffectResult)
    {
      if (spellEffectResult is DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult result)
      {
        var spellDatabaseService = GlobalContext.GetService<SpellDatabaseService>();
        // Null is passed for the explicit spell list, so only the tree and mana filters narrow the
        // pool; the database is queried each time the callback runs.
        var possibleSpells       = spellDatabaseService.GetFilteredSpellList(null, spellTrees, manaFilter);

        var gridCoordinates = new List<GridCoordinates>();

        foreach (DestroyedGridEntryVo destroyedGridEntryVo in result.DestroyeGridEntries)
        {
          gridCoordinates.Add(destroyedGridEntryVo.Coordinate);
        }

        // With one destroyed entry a single spawn is returned directly, without the trailing true
        // flag that the multi-entry branch passes.
        if (gridCoordinates.Count == 1)
        {
          return new SpawnSpellSpellEffect(
            possibleSpells.ToArray(),
            ESpawnSources.Effect,
            gridCoordinates[0]
          );
        }

        // Example: three destroyed entries give three SpawnSpellSpellEffect instances, each with
        // its own array from ToArray and its own coordinate, run as one sequence.
        if (gridCoordinates.Count > 1)
        {
          var effects = new List<ISpellEffect>();
          foreach (GridCoordinates gridCoordinate in gridCoordinates)
          {
            effects.Add(
              new SpawnSpellSpellEffect(
                possibleSpells.ToArray(),
                ESpawnSources.Effect,
                gridCoordinate,
                true
              )
            );
          }

          return new SpellEffectSequence(effects);
        }
      }

      return new EmptySpellEffect();
    }
  }
}
