namespace UnityUtilities.Communication.Signals.api
{
    /// <summary>
    /// The dispatching side of a signal, for holders that only fire it.
    /// </summary>
    public interface IDispatchableSignal<T>
    {
        void Dispatch(T param);
    }
}
