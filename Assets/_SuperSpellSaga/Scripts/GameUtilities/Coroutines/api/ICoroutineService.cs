using System.Collections;
using UnityUtilities.Invocation;

namespace GameUtilities.Coroutines.api
{
    /// <summary>
    /// Runs coroutines independent of any scene object.
    /// </summary>
    public interface ICoroutineService : ICoroutineHandler
    {
        UnityEngine.Coroutine StartCoroutine(ICallbackInvoke invoke);
        void StopCoroutine(IEnumerator enumerator);
        void StopAllCoroutines();
    }
}
