using System.Collections;

namespace UnityUtilities.Invocation
{
    /// <summary>
    /// A delayed or repeated call, run as a coroutine.
    /// </summary>
    public interface ICallbackInvoke
    {
        IEnumerator Execute();
    }
}
