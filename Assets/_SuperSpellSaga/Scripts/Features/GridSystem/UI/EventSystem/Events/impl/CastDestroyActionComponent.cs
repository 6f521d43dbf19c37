/*
 * Destroys an entry removed by a cast. The destroy animation starts, the sequence waits until the
 * animator leaves the Destroy state, and only then is the grid slot freed and the visualizer
 * returned to the pool. The visuals container from ClearDestroyActionComponent stays hidden,
 * because these steps never show it.
 */
using System;
using System.Collections.Generic;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;

using UnityUtilities.Animation.AnimationEvents.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  public class CastDestroyActionComponent : ClearDestroyActionComponent
  {
    protected override Boolean IsValidEvent(GridEntryDestroyEventVO eventVo)
    {
      return eventVo.Source == EDestructionSources.Cast;
    }

    protected override void CreateActionSteps(List<IActionStep> container)
    {
      container.Add(new ImmediateActionStep(() => this.animator.Destroy()));

      // Freeing the slot waits on this step, so the entry keeps its cell until the animation is
      // over.
      container.Add(new WaitForAnimationStateActionStep(this.animator.EventDispatcher,
                                                        EAnimatorStateEventTypes.StateLeft,
                                                        GridEntryAnimator.States.Destroy));

      container.Add(new ImmediateActionStep(() =>
                                            {
                                              this.slotHandler.FreeSlot();
                                              this.visualizer.Pool();
                                            }));
    }
  }
}
