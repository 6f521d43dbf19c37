/*
 * Distinct from System.IObservable<T>; its listeners take two T values.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Observable
{
    public interface IObservable<T>
    {
        void Subscribe(Action<T, T> listener);

        void Unsubscribe(Action<T, T> listener);
    }
}
