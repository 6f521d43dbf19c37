/*
 * Moves an entry's visualizer to its new cell after a gravity move. It books the target slot,
 * switches the animator to moving, and moves from the current local position to the cell of the
 * entry's current coordinates at moveSpeed. It then clears the moving state and reports the
 * arrival.
 */
using System;
using System.Collections.Generic;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;

using CodeStage.AntiCheat.ObscuredTypes;

using DG.Tweening;
using DG.Tweening.Plugins.Options;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  public class GravityMoveActionComponent : AEntryActionComponent<GridEntryMoveEventVO>
  {
    [SerializeField]
    private ObscuredFloat moveSpeed = 1.0f;

    [SerializeField]
    private UnityUtilities.Components.ATransformMover mover;

    protected override Boolean IsValidEvent(GridEntryMoveEventVO eventVo)
    {
      return eventVo.Source == EMoveSources.Gravity;
    }

    /// <summary>
    /// The serialized mover is retargeted to this visualizer's transform on every run, before the
    /// steps are built.
    /// </summary>
    protected override void InitializeExecution()
    {
      base.InitializeExecution();

      this.mover.TargetTransform = this.visualizer.transform;
    }

    protected override void CreateActionSteps(List<IActionStep> container)
    {
      container.Add(new BookSlotActionStep(this.gridEntry,
                                           this.slotHandler));

      container.Add(new ImmediateActionStep(() => this.animator.SetIsMoving(true)));

      // The provider reads the entry's coordinates each time it is called, not once here.
      Func<Vector3> targetPositionProvider = () => this.gridVisualizer.GetLocalPosition(this.gridEntry.Coordinates);

      container.Add(new MoveActionStep(this.mover,
                                       this.visualizer.transform,
                                       this.visualizer.transform.localPosition,
                                       targetPositionProvider,
                                       this.moveSpeed));

      container.Add(new ImmediateActionStep(() =>
                                            {
                                              this.animator.SetIsMoving(false);

                                              this.gridEntry.Attachment.InteractionEventDispatcher
                                                  .OnEntryReachedPosition();
                                            }));
    }

    public override void CancelExecution()
    {
      // FreeSlot runs after the base stops the step, and it also runs when no step was running.
      base.CancelExecution();

      this.slotHandler.FreeSlot();
    }
  }
}
