/*
 * Entry action that runs as an IEnumerator and can be cancelled.
 */
using System.Collections;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.EventSystem.Events.api
{
    public interface IEntryAction
    {
        IEnumerator Execute();
        void CancelExecution();
    }
}
