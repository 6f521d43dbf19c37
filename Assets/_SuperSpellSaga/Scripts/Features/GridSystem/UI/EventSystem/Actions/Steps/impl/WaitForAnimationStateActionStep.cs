/*
 * Makes an action step that ends only when the animator event dispatcher reports one chosen event
 * type for one chosen state hash. Execute raises a flag, subscribes to StateUpdatedSignal and
 * yields once per frame until OnAnimationStateUpdated sees a matching pair and clears the flag.
 * CancelExecution unsubscribes the same handler.
 */
using System.Collections;
using UnityUtilities.Animation.AnimationEvents;
using UnityUtilities.Animation.AnimationEvents.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl
{
  public class WaitForAnimationStateActionStep : api.IActionStep
  {
    private readonly AnimatorEventDispatcher eventDispatcher;
    private readonly EAnimatorStateEventTypes eventType;
    private readonly int    stateNameHash;

    /// <summary>
    /// True while Execute is polling; only a matching state event sets it back to false.
    /// </summary>
    private bool waitingForAnimationFinish;

    public WaitForAnimationStateActionStep(AnimatorEventDispatcher eventDispatcher,
                                           EAnimatorStateEventTypes eventType,
                                           int                      stateNameHash)
    {
      this.eventDispatcher = eventDispatcher;

      this.eventType = eventType;
      this.stateNameHash = stateNameHash;

      this.waitingForAnimationFinish = false;
    }

    public IEnumerator Execute()
    {
      this.waitingForAnimationFinish = true;

      this.eventDispatcher.StateUpdatedSignal.AddListener(this.OnAnimationStateUpdated);

      while(this.waitingForAnimationFinish)
      {
        yield return null;
      }
    }

    public void CancelExecution()
    {
      this.eventDispatcher.StateUpdatedSignal.RemoveListener(this.OnAnimationStateUpdated);
    }

    private void OnAnimationStateUpdated(EAnimatorStateEventTypes eventType,
                                         int                      stateNameHash)
    {
      // Both values must match: a StateEntered event for the same hash, or a StateLeft event for
      // another hash, keeps the step waiting.
      if((eventType == this.eventType)
          && (stateNameHash == this.stateNameHash))
      {
        this.waitingForAnimationFinish = false;
      }
    }
  }
}
