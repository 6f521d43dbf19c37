/*
 * Base class for per-entry visual actions. It listens to the event signal of the grid entry it
 * renders, keeps events of type T that the subclass accepts, and queues itself on the parent
 * GridEntryActionHandler with the event's priority. When Execute runs, the subclass builds a fresh
 * list of steps from the stored event, and they run in order as nested coroutines on this
 * component. CancelExecution stops the step in progress and lets it undo its own work.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;

using UnityEngine;

using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.impl
{
  public abstract class AEntryActionComponent<T> : ARendererComponent<IGridEntry>, api.IEntryAction
  where T : class, IGridEntryEventVO
  {
    private GridEntryActionHandler actionHandler;

    private List<IActionStep> actionSteps;

    private IActionStep runningActionStep;

    protected AGridEntryVisualizer visualizer { get; private set; }

    protected GridVisualizer gridVisualizer => this.visualizer.GridVisualizer;

    protected GridEntryAnimator animator { get; private set; }

    protected GridEntrySlotHandler slotHandler { get; private set; }

    protected IGridEntry gridEntry { get; private set; }

    /// <summary>
    /// Latest event that passed IsValidEvent; CreateActionSteps reads it when Execute runs, not
    /// when the event arrived.
    /// </summary>
    protected T eventVo { get; private set; }

    /// <summary>
    /// Finds the collaborators on this GameObject or its parents; overrides must call base.Awake
    /// before they use them.
    /// </summary>
    protected virtual void Awake()
    {
      this.visualizer    = this.GetComponentInParent<AGridEntryVisualizer>();
      this.slotHandler   = this.GetComponentInParent<GridEntrySlotHandler>();
      this.actionHandler = this.GetComponentInParent<GridEntryActionHandler>();
      this.animator      = this.GetComponentInParent<GridEntryAnimator>();

      this.actionSteps = new List<IActionStep>();
    }

    public override void SetData(IGridEntry data)
    {
      // Unsubscribes from the previous entry first, so a reused component never reacts to two
      // entries; passing null only detaches.
      if(this.gridEntry != null)
      {
        this.DetachFrom(this.gridEntry);
      }

      this.gridEntry = data;

      if(this.gridEntry != null)
      {
        this.AttachTo(this.gridEntry);
      }
    }

    public IEnumerator Execute()
    {
      this.InitializeExecution();

      // Steps are rebuilt on every run, so any positions and timestamps they capture reflect the
      // moment execution starts.
      this.actionSteps.Clear();

      this.CreateActionSteps(this.actionSteps);

      foreach(IActionStep actionStep in this.actionSteps)
      {
        this.runningActionStep = actionStep;

        IEnumerator enumerator = this.runningActionStep.Execute();

        // A step may return null to finish without yielding.
        if(enumerator != null)
        {
          yield return this.StartCoroutine(enumerator);
        }
      }

      this.runningActionStep = null;
    }

    public virtual void CancelExecution()
    {
      if(this.runningActionStep != null)
      {
        // Steps run as coroutines started on this component, so this stops the current one before
        // the step gets to clean up.
        this.StopAllCoroutines();

        this.runningActionStep.CancelExecution();

        this.runningActionStep = null;
      }
    }

    protected virtual void InitializeExecution()
    {
    }

    protected abstract Boolean IsValidEvent(T eventVo);

    protected abstract void CreateActionSteps(List<IActionStep> container);

    private void AttachTo(IGridEntry gridEntry)
    {
      gridEntry.EventSignal.AddListener(this.OnEventOccured);
    }

    private void DetachFrom(IGridEntry gridEntry)
    {
      gridEntry.EventSignal.RemoveListener(this.OnEventOccured);
    }

    private void OnEventOccured(IGridEntryEventVO eventVo)
    {
      T eventVO = eventVo as T;

      if((eventVO != null)
          && this.IsValidEvent(eventVO))
      {
        this.eventVo = eventVO;

        this.actionHandler.EnqueueAction(this, (Int32) eventVo.EventPriority);
      }
    }
  }
}
