/*
 * Animates an entry destroyed by an effect in four steps. A destruction visual chosen by the
 * event's mana type flies from a start anchor to the entry. Then the visuals container appears and
 * the destroy animation starts, and the sequence waits for the animator to enter the Hidden state.
 * Finally the slot is freed, the container hidden and the visualizer pooled. Subclasses change
 * only the start point, through GetStartPosition, and the accepted source, through IsValidEvent.
 */
using System;
using System.Collections.Generic;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;

using GameUtilities.Communication.Registries.impl;

using UnityEngine;

using UnityUtilities.Animation.AnimationEvents.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  public class EffectDestroyActionComponent : AEntryActionComponent<GridEntryDestroyEventVO>
  {
    [SerializeField]
    private GameObject visualsContainer;

    protected override void Awake()
    {
      base.Awake();

      this.visualsContainer.SetActive(false);
    }

    protected override Boolean IsValidEvent(GridEntryDestroyEventVO eventVo)
    {
      return eventVo.Source == EDestructionSources.Effect;
    }

    protected override void CreateActionSteps(List<IActionStep> container)
    {
      // The destruction visual is looked up by the event's ManaType.
      IGridModel gridModel = GlobalContext.GetModel<IGridModel>();

      EntryDestructionVisualizer destructionVisualizer = gridModel.GridProjector.Destroyer
                                                                  .Get(this.eventVo.ManaType);

      // Both ends are fixed while the list is built at the start of Execute; the target is the
      // visualizer's world position at that moment.
      Vector3 startPosition = this.GetStartPosition();

      Vector3 targetPosition = this.visualizer.transform.position;

      // The third argument is true when the grid's owner is not the local player.
      container.Add(new EnumeratorActionStep(destructionVisualizer.PerformMove(startPosition,
                                                                               targetPosition,
                                                                               !(Boolean)this.gridEntry
                                                                                             .Grid
                                                                                             .Owner
                                                                                             .IsLocalPlayer)));

      container.Add(new ImmediateActionStep(() =>
                                            {
                                              this.visualsContainer.SetActive(true);
                                              this.animator.Destroy();
                                            }));

      // Unlike the clear path, this waits for the animator to enter Hidden instead of leaving
      // Destroy.
      container.Add(new WaitForAnimationStateActionStep(this.animator.EventDispatcher,
                                                        EAnimatorStateEventTypes.StateEntered,
                                                        GridEntryAnimator.States.Hidden));

      container.Add(new ImmediateActionStep(() =>
                                            {
                                              this.slotHandler.FreeSlot();
                                              this.visualsContainer.SetActive(false);
                                              this.visualizer.Pool();
                                            }));
    }

    /// <summary>
    /// The default start is the source player's entry-spawn anchor;
    /// ActiveSpellDestroyActionComponent overrides this with the active-spell anchor.
    /// </summary>
    protected virtual Vector3 GetStartPosition()
    {
      return GlobalContext.GetService<MatchArenaService>()
                          .GetCharacterProjector(this.eventVo.SourcePlayer)
                          .EntrySpawnAnchor.GetAnchorPosition();
    }

    /// <summary>
    /// Hides the container in case cancelling interrupts the animation after it was shown.
    /// </summary>
    public override void CancelExecution()
    {
      base.CancelExecution();

      this.visualsContainer.SetActive(false);
    }
  }
}
