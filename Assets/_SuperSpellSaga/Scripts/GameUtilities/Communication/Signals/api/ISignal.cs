using UnityUtilities.Communication.Signals.api;

namespace GameUtilities.Communication.Signals.api
{
    /// <summary>
    /// Marks a signal class as one that is fetched from the signal registry.
    /// </summary>
    public interface ISignal : IBaseSignal
    {
    }
}
