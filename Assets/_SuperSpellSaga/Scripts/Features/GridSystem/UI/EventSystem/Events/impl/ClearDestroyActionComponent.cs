/*
 * Animates the removal of an entry destroyed by a clear. It shows the visuals container and starts
 * the destroy animation, waits until the animator leaves the Destroy state, then frees the grid
 * slot, hides the container and pools the visualizer. CastDestroyActionComponent and
 * TimeoutDestroyActionComponent derive from it and share its Awake and CancelExecution.
 */
using System;
using System.Collections.Generic;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;

using UnityEngine;

using UnityUtilities.Animation.AnimationEvents.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  public class ClearDestroyActionComponent : AEntryActionComponent<GridEntryDestroyEventVO>
  {
    /// <summary>
    /// Extra visuals shown only while the destroy animation plays; Awake dereferences it, so it has
    /// to be assigned in the inspector.
    /// </summary>
    [SerializeField]
    private GameObject visualsContainer;

    protected override void Awake()
    {
      base.Awake();

      this.visualsContainer.SetActive(false);
    }

    protected override Boolean IsValidEvent(GridEntryDestroyEventVO eventVo)
    {
      return eventVo.Source == EDestructionSources.Clear;
    }

    protected override void CreateActionSteps(List<IActionStep> container)
    {
      container.Add(new ImmediateActionStep(() =>
                                            {
                                              this.visualsContainer.SetActive(true);
                                              this.animator.Destroy();
                                            }));

      container.Add(new WaitForAnimationStateActionStep(this.animator.EventDispatcher,
                                                        EAnimatorStateEventTypes.StateLeft,
                                                        GridEntryAnimator.States.Destroy));

      // Pooling comes last, after the slot is freed and the container hidden, so the pooled
      // visualizer goes back with its container switched off.
      container.Add(new ImmediateActionStep(() =>
                                            {
                                              this.slotHandler.FreeSlot();
                                              this.visualsContainer.SetActive(false);
                                              this.visualizer.Pool();
                                            }));
    }

    /// <summary>
    /// Hiding after base.CancelExecution covers a cancel that arrives between showing the container
    /// and the final step.
    /// </summary>
    public override void CancelExecution()
    {
      base.CancelExecution();

      this.visualsContainer.SetActive(false);
    }
  }
}
