/*
 * Wraps a List<T> and raises one signal per element added and one per element removed through this
 * class; Clear removes element by element so remove listeners see each one.
 */
using System;
using System.Collections.Generic;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Observable
{
    public class ObservableList<T>
    {
        private Signal<T> listenersOnAdd = new Signal<T>();
        private Signal<T> listenersOnRemove = new Signal<T>();

        /// <summary>
        /// Changes made directly through Value, or by assigning a new list, raise no signals.
        /// </summary>
        public List<T> Value { get; set; }

        public ObservableList()
        {
            Value = new List<T>();
        }

        public void Add(T element)
        {
            Value.Add(element);
            listenersOnAdd.Dispatch(element);
        }

        public bool Remove(T element)
        {
            // Remove listeners run before the element leaves the list, so they can still find it
            // in Value.
            listenersOnRemove.Dispatch(element);
            return Value.Remove(element);
        }

        public void Clear()
        {
            // Walking backwards keeps indexes valid while each Remove shrinks the list.
            for (int i = Value.Count - 1; i >= 0; i--)
            {
                Remove(Value[i]);
            }
        }

        public void SubscribeOnAdd(Action<T> listener)
        {
            listenersOnAdd.AddListener(listener);
        }

        public void UnsubscribeOnAdd(Action<T> listener)
        {
            listenersOnAdd.RemoveListener(listener);
        }

        public void SubscribeOnRemove(Action<T> listener)
        {
            listenersOnRemove.AddListener(listener);
        }

        public void UnsubscribeOnRemove(Action<T> listener)
        {
            listenersOnRemove.RemoveListener(listener);
        }
    }
}
