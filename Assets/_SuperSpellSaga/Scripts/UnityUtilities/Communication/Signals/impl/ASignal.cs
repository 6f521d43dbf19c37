/*
 * Listener bookkeeping shared by the Signal classes. Persistent listeners stay until removed,
 * while once listeners are dropped as soon as a dispatch list is built.
 */
using System;
using System.Collections.Generic;
using UnityUtilities.Communication.Signals.api;

namespace UnityUtilities.Communication.Signals.impl
{
    public abstract class ASignal<TDelegateType> : IBaseSignal
    {
        protected readonly List<TDelegateType> listeners;
        protected readonly List<TDelegateType> onceListeners;

        protected readonly string signalName;

        /// <summary>
        /// Counts only persistent listeners; GetListenerCount also includes once listeners.
        /// </summary>
        public int ListenerCount => listeners.Count;
        
        protected ASignal()
        {
            this.signalName = GetType().Name;
            listeners = new List<TDelegateType>();
            onceListeners = new List<TDelegateType>();
        }

        public void AddListener(TDelegateType listener)
        {
            // A delegate already present is not added twice. The two lists are checked separately,
            // so one delegate can sit in both and be called twice in one dispatch.
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        public void AddListenerOnce(TDelegateType listener)
        {
            if (!onceListeners.Contains(listener))
            {
                onceListeners.Add(listener);
            }
        }

        public void RemoveListener(TDelegateType listener)
        {
            listeners.Remove(listener);
            onceListeners.Remove(listener);
        }

        public void ClearListeners()
        {
            listeners.Clear();
            onceListeners.Clear();
        }

        protected int GetListenerCount()
        {
            return listeners.Count + onceListeners.Count;
        }

        /// <summary>
        /// Copies persistent listeners, then once listeners, into the caller's list and empties the
        /// once list, so each once listener is handed out a single time.
        /// </summary>
        protected void GetDispatchList(List<TDelegateType> dispatchList)
        {
            foreach (var listener in listeners)
            {
                dispatchList.Add(listener);
            }
            
            foreach (var listener in onceListeners)
            {
                dispatchList.Add(listener);
            }
            onceListeners.Clear();
        }
    }
}
