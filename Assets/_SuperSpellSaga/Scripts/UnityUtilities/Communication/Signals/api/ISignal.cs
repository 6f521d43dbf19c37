/*
 * Listener contracts for signals that carry no payload or one to four typed arguments. Every form
 * has add, add-once and remove. The one-argument form takes its Dispatch from
 * IDispatchableSignal<T> instead of declaring one; the other forms declare a Dispatch that passes
 * all arguments in order in a single call.
 */
using System;

namespace UnityUtilities.Communication.Signals.api
{
    /// <summary>
    /// A signal without payload: listeners are called on each dispatch, once-listeners on the
    /// next one only.
    /// </summary>
    public interface ISignal : IBaseSignal
    {
        void AddListener(Action listener);

        void AddListenerOnce(Action listener);

        void RemoveListener(Action listener);

        void Dispatch();
    }

    public interface ISignal<T> : IBaseSignal, IDispatchableSignal<T>
    {
        void AddListener(Action<T> listener);

        void AddListenerOnce(Action<T> listener);

        void RemoveListener(Action<T> listener);
    }

    public interface ISignal<T, U> : IBaseSignal
    {
        void AddListener(Action<T, U> listener);

        void AddListenerOnce(Action<T, U> listener);

        void RemoveListener(Action<T, U> listener);

        void Dispatch(T param, U param2);
    }

    public interface ISignal<T1, T2, T3> : IBaseSignal
    {
        void AddListener(Action<T1, T2, T3> listener);

        void AddListenerOnce(Action<T1, T2, T3> listener);

        void RemoveListener(Action<T1, T2, T3> listener);

        void Dispatch(T1 param, T2 param2, T3 param3);
    }

    public interface ISignal<T1, T2, T3, T4> : IBaseSignal
    {
        void AddListener(Action<T1, T2, T3, T4> listener);

        void AddListenerOnce(Action<T1, T2, T3, T4> listener);

        void RemoveListener(Action<T1, T2, T3, T4> listener);

        void Dispatch(T1 param, T2 param2, T3 param3, T4 param4);
    }
}
