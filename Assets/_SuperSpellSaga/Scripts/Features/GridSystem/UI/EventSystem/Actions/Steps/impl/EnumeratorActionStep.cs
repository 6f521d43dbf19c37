using System.Collections;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.impl
{
  /// <summary>
  /// Step that runs an enumerator built beforehand, such as a visualizer's flight.
  /// </summary>
  public class EnumeratorActionStep : api.IActionStep
  {
    private readonly IEnumerator enumerator;

    public EnumeratorActionStep(IEnumerator enumerator)
    {
      this.enumerator = enumerator;
    }

    public IEnumerator Execute()
    {
      return this.enumerator;
    }

    /// <summary>
    /// The running action stops the coroutine that steps the enumerator; nothing else to undo.
    /// </summary>
    public void CancelExecution()
    {
    }
  }
}
