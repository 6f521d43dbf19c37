/*
 * Animates an entry spawned by an effect. It reserves the next spawn time on the grid visualizer,
 * waits for it, books the entry's slot, and flies the entry from a start anchor to its cell with
 * the spawn visualizer. It then plays the spawn animation and announces the arrival. Subclasses
 * replace the accepted source and the start anchor.
 */
using System;
using System.Collections.Generic;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;

using GameUtilities.Communication.Registries.impl;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  public class EffectSpawnActionComponent : AEntryActionComponent<GridEntrySpawnEventVO>
  {
    protected override Boolean IsValidEvent(GridEntrySpawnEventVO eventVo)
    {
      return eventVo.Source == ESpawnSources.Effect;
    }

    protected virtual Vector3 GetStartPosition()
    {
      return GlobalContext.GetService<MatchArenaService>()
                          .GetCharacterProjector(eventVo.Spawner)
                          .EntrySpawnAnchor.GetAnchorPosition();
    }

    protected override void CreateActionSteps(List<IActionStep> container)
    {
      Vector3 startPosition = this.GetStartPosition();

      // The timestamp is reserved when the steps are built, at the start of Execute;
      // WaitForTimeStampActionStep then holds the sequence until Time.time reaches it.
      Single wakeupTimestamp = this.visualizer.GridVisualizer.OccupyNextSpawnTime(this.eventVo.Source);

      IGridModel gridModel = GlobalContext.GetModel<IGridModel>();

      EntrySpawnVisualizer spawnVisualizer = gridModel.GridProjector.Spawner.GetSpawner();

      container.Add(new WaitForTimeStampActionStep(wakeupTimestamp));

      container.Add(new BookSlotActionStep(this.gridEntry,
                                           this.slotHandler));

      // The target is passed as a function, so the cell is read from the entry's coordinates
      // whenever the visualizer calls it, not when the steps are built.
      container.Add(new EnumeratorActionStep(spawnVisualizer
                                                           .Visualize(this.gridEntry,
                                                                      startPosition,
                                                                      () => this.GetTargetPosition(startPosition))));

      // Runs only after the flight, so the spawn animation, the interaction dispatcher and the
      // added signal all follow the arrival.
      container.Add(new ImmediateActionStep(() =>
                                            {
                                              this.animator.Spawn(this.eventVo.Source);

                                              this.gridEntry.Attachment.InteractionEventDispatcher
                                                  .OnEntryReachedPosition();

                                              GlobalContext.GetSignal<AddedGridEntryVisualSignal>()
                                                  .Dispatch(this.gridEntry);
                                            }));
    }

    /// <summary>
    /// Besides returning the world target, this snaps the visualizer's local position onto the
    /// cell. The start's z is kept: a start at z = -2 gives a target at the cell's x and y with z =
    /// -2.
    /// </summary>
    private Vector3 GetTargetPosition(Vector3 startPosition)
    {
      Vector3 localPosition = this.visualizer.GridVisualizer.GetLocalPosition(this.gridEntry.Coordinates);

      this.visualizer.transform.localPosition = localPosition;

      Vector3 targetPosition = this.visualizer.GridVisualizer.TransformToWorldPosition(localPosition);

      targetPosition.z = startPosition.z;

      return targetPosition;
    }
  }
}
