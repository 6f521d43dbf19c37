using System.Collections;
using System.Collections.Generic;

using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.api;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
  /// <summary>
  /// Plays an entry visual's queued actions one after another. The action with the highest
  /// priority runs next (spawn before destroy before move); equal priorities keep their order.
  /// </summary>
  public class GridEntryActionHandler : MonoBehaviour
  {
    private readonly List<KeyValuePair<IEntryAction, int>> queue = new List<KeyValuePair<IEntryAction, int>>();

    private IEntryAction runningAction;

    private bool isRunning;

    public void EnqueueAction(IEntryAction action, int priority)
    {
      int index = this.queue.FindIndex(entry => entry.Value < priority);

      this.queue.Insert(index < 0 ? this.queue.Count : index, new KeyValuePair<IEntryAction, int>(action, priority));

      if(!this.isRunning && this.gameObject.activeInHierarchy)
      {
        this.StartCoroutine(this.RunActions());
      }
    }

    private IEnumerator RunActions()
    {
      this.isRunning = true;

      while(this.queue.Count > 0)
      {
        this.runningAction = this.queue[0].Key;
        this.queue.RemoveAt(0);

        yield return this.StartCoroutine(this.runningAction.Execute());
      }

      this.runningAction = null;
      this.isRunning = false;
    }

    /// <summary>
    /// A visual that is pooled or hidden drops what it still had to play.
    /// </summary>
    private void OnDisable()
    {
      this.StopAllCoroutines();

      if(this.runningAction != null)
      {
        IEntryAction action = this.runningAction;
        this.runningAction = null;
        action.CancelExecution();
      }

      this.queue.Clear();
      this.isRunning = false;
    }
  }
}
