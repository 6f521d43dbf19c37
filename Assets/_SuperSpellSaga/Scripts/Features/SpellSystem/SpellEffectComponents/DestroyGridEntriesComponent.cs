/*
 * Destroys the grid entries that a configured selector picks on a target player's grid and reports
 * what was destroyed. Execute fills a pooled list from the selector, anchored at Coordinate. For
 * each selected entry it records the entry's attachment, coordinates and target, then dispatches a
 * destroy signal. Every signal carries one shared event built from source, Caster and manaType.
 * Caster and Coordinate are read when Execute runs, so changing them between calls changes what
 * the next call selects and reports.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.ItemRarity;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffectComponents
{
  public class DestroyGridEntriesComponent
  {
    private readonly IGridEntrySelector selector;
    private readonly ManaDefinition manaType;
    private readonly EDestructionSources source;

    public SuperSpellPlayer Caster { get; set; }
    public GridCoordinates Coordinate { get; set; }
    
    public DestroyGridEntriesComponent(IGridEntrySelector selector, ManaDefinition manaType, EDestructionSources source)
    {
      this.selector = selector;
      this.manaType = manaType;
      this.source = source;
      // Coordinate starts as a default-constructed GridCoordinates until the caller assigns one.
      this.Coordinate = new GridCoordinates();
    }

    public IList<DestroyedGridEntryVo> Execute(SuperSpellPlayer target)
    {
      List<IGridEntry> selectedEntries = ListPool<IGridEntry>.Get();
      selector.SelectEntries(GlobalContext.GetModel<IGridModel>().GetGrid(target), Coordinate, selectedEntries);

      GridEntryDestroyEventVO eventVo = new GridEntryDestroyEventVO(source, Caster, manaType);

      IList<DestroyedGridEntryVo> returnResult = new List<DestroyedGridEntryVo>();
      
      foreach (IGridEntry entry in selectedEntries)
      {
        // The value object is built before the signal is dispatched, so it holds the attachment
        // and coordinates as they were before any listener of the destroy signal reacts.
        var destroyedGridEntryVo = new DestroyedGridEntryVo(entry.Attachment, entry.Coordinates, target);

        GlobalContext.GetSignal<DestroyGridEntrySignal>().Dispatch(entry, eventVo);

        returnResult.Add(destroyedGridEntryVo);
      }
      
      // The pooled list is returned to the pool only after the loop has finished with it. The
      // result is a separate new List, so callers never hold the pooled one.
      ListPool<IGridEntry>.Pool(selectedEntries);

      return returnResult;
    }
  }
}
