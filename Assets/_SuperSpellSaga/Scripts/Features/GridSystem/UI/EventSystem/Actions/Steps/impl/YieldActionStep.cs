/*
 * Wraps one Unity YieldInstruction as an action step: Execute yields it once, so the step lasts as
 * long as Unity's coroutine scheduler holds on it, and cancelling has nothing to undo.
 */
using System.Collections;

using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl
{
  public class YieldActionStep : api.IActionStep
  {
    private readonly YieldInstruction yieldInstruction;

    public YieldActionStep(YieldInstruction yieldInstruction)
    {
      this.yieldInstruction = yieldInstruction;
    }

    public IEnumerator Execute()
    {
      yield return this.yieldInstruction;
    }

    public void CancelExecution()
    {
    }
  }
}
