/*
 * Step of an action that runs as an IEnumerator, such as a coroutine, and can be cancelled.
 */
using System.Collections;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Actions.Steps.api
{
    public interface IActionStep
    {
        IEnumerator Execute();
        void CancelExecution();
    }
}
