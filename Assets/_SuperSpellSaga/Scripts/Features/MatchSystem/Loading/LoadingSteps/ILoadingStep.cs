/*
 * One loading step, run as an IEnumerator that can serve as a Unity coroutine.
 */
using System.Collections;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps
{
    public interface ILoadingStep
    {
        IEnumerator Execute();
    }
}
