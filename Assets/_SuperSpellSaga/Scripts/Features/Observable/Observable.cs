/*
 * Holds one value and notifies subscribers with the old and new value each time Value is assigned;
 * equality and hashing follow the held value rather than the wrapper.
 */
using System;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Observable
{
    public class Observable<T> : IObservable<T>
    {
        private readonly Signal<T, T> listeners = new Signal<T, T>();

        private T value;
        public T Value
        {
            get { return value; }
            set
            {
                T oldValue = this.value;
                this.value = value;
                // Listeners run after the field is updated, on every assignment, even when the new
                // value equals the old one.
                listeners.Dispatch(oldValue, this.value);
            }
        }

        public void Subscribe(Action<T, T> listener)
        {
            listeners.AddListener(listener);
        }

        public void Unsubscribe(Action<T, T> listener)
        {
            listeners.RemoveListener(listener);
        }

        public override bool Equals(object obj)
        {
            // A null Value falls back to reference equality with the wrapper itself.
            if (Value == null)
            {
                return base.Equals(obj);
            }

            if (obj is Observable<T>)
            {
                Observable<T> observable = obj as Observable<T>;
                return Value.Equals(observable.Value);
            }
            // Comparing against a bare T also works: an Observable<int> holding 5 equals both 5
            // and another Observable<int> holding 5.
            return Value.Equals(obj);
        }

        public override int GetHashCode()
        {
            if (Value == null)
            {
                return base.GetHashCode();
            }
            return Value.GetHashCode();
        }
    }
}
