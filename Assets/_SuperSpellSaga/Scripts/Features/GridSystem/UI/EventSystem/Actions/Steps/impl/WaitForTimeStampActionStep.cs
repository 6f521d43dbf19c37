/*
 * Waits until Unity's Time.time reaches a timestamp fixed at construction, checking once per
 * frame; if that time has already passed, Execute ends without yielding, and cancelling has no
 * state to undo.
 */
using System.Collections;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl
{
  public class WaitForTimeStampActionStep : api.IActionStep
  {
    private readonly float targetTime;

    public WaitForTimeStampActionStep(float targetTime)
    {
      this.targetTime = targetTime;
    }

    public IEnumerator Execute()
    {
      while(this.targetTime > Time.time)
      {
        yield return null;
      }
    }

    public void CancelExecution()
    {
    }
  }
}
