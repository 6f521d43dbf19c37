/*
 * Animates entries spawned by a wave. It offsets the visualizer along local y from its target
 * cell, by an amount that grows with recent entries in lower rows of the same column. It then
 * waits for a reserved spawn time, books the slot, starts the spawn and moving animations, moves
 * the visualizer to the cell and reports the arrival.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

using GameUtilities.Communication.Registries.impl;

using UnityEngine;

using UnityUtilities.Components;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  public class WaveSpawnActionComponent : AEntryActionComponent<GridEntrySpawnEventVO>
  {
    [SerializeField]
    private Single moveSpeed = 1.0f;

    /// <summary>
    /// Scales how much each counted row adds to the start offset.
    /// </summary>
    [SerializeField]
    private Single yOffsetMultiplier = 1.0f;

    [SerializeField]
    private ATransformMover mover;

    protected override Boolean IsValidEvent(GridEntrySpawnEventVO eventVo)
    {
      return eventVo.Source == ESpawnSources.Wave;
    }

    protected override void CreateActionSteps(List<IActionStep> container)
    {
      // Scans rows Y-1 down to 0 in the entry's column. An empty cell, or an entry created fewer
      // than 5 ticks before this one, adds one. An older entry ends the scan if something was
      // already counted, or if it last moved 5 or more ticks before this entry's creation;
      // otherwise it counts as one and the scan goes on.
      Int32 clashingEntryCount = 0;

      Int32 y = this.eventVo.Coordinates.Y;

      while(--y >= 0)
      {
        GridEntry clashingEntry = this.gridEntry.Grid.GetEntry(new GridCoordinates(this.eventVo.Coordinates.X, y));

        if((clashingEntry == null)
            || (this.gridEntry.CreationTick - clashingEntry.CreationTick < 5))
        {
          clashingEntryCount += 1;
        }
        else
        {
          if((clashingEntryCount >= 1)
              || (this.gridEntry.CreationTick - clashingEntry.MovementTick >= 5))
          {
            break;
          }

          clashingEntryCount = 1;
        }
      }

      Vector3 localTargetPosition = this.visualizer.GridVisualizer.GetLocalPosition(this.eventVo.Coordinates);

      // Example: Height 8, Y 5, row 4 empty, row 3 created 2 ticks earlier and row 2 holding an
      // older entry give a count of 2; with yOffsetMultiplier 1 the offset is (8 - 5 + 2) *
      // VerticalScale = 5 * VerticalScale.
      Single yLocalOffset = (this.gridEntry.Grid.Height - this.eventVo.Coordinates.Y
          + (clashingEntryCount * this.yOffsetMultiplier)) * this.gridVisualizer.VerticalScale;

      Vector3 localStartPosition = new Vector3(localTargetPosition.x,
                                               localTargetPosition.y + yLocalOffset,
                                               localTargetPosition.z);

      // The start position is applied now, while the steps are built, so the visualizer sits there
      // during the wait.
      this.visualizer.transform.transform.localPosition = localStartPosition;

      Single wakeupTimestamp = this.visualizer.GridVisualizer.OccupyNextSpawnTime(this.eventVo.Source);

      container.Add(new WaitForTimeStampActionStep(wakeupTimestamp));

      container.Add(new BookSlotActionStep(this.gridEntry,
                                           this.slotHandler));

      // The added signal is dispatched before the move here, whereas EffectSpawnActionComponent
      // sends it after arrival.
      container.Add(new ImmediateActionStep(() =>
                                            {
                                              GlobalContext.GetSignal<AddedGridEntryVisualSignal>()
                                                  .Dispatch(this.gridEntry);

                                              this.animator.Spawn(this.eventVo.Source);
                                              this.animator.SetIsMoving(true);
                                            }));

      Func<Vector3> targetPositionProvider = () => this.gridVisualizer.GetLocalPosition(this.gridEntry.Coordinates);

      container.Add(new MoveActionStep(this.mover,
                                       this.visualizer.transform,
                                       localStartPosition,
                                       targetPositionProvider,
                                       this.moveSpeed));

      container.Add(new ImmediateActionStep(() =>
                                            {
                                              this.gridEntry.Attachment.InteractionEventDispatcher
                                                  .OnEntryReachedPosition();

                                              this.animator.SetIsMoving(false);
                                            }));
    }

    /// <summary>
    /// Clears the moving flag set by the third step, since cancelling skips the final step.
    /// </summary>
    public override void CancelExecution()
    {
      base.CancelExecution();

      this.animator.SetIsMoving(false);
    }
  }
}
