/*
 * Dispatchable signals for zero to four arguments, built on ASignal. Each Dispatch takes a pooled
 * list, fills it through GetDispatchList, calls every listener in it with the arguments, and then
 * returns the list to ListPool.
 */
using System;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityUtilities.Communication.Signals.api;
using Galbezo.Scripts.Logger;
namespace UnityUtilities.Communication.Signals.impl
{
    public class Signal : ASignal<Action>, ISignal
    {
        public void Dispatch()
        {
            // Includes once listeners, so a signal that holds only once listeners still
            // dispatches.
            int targetListenerCount = GetListenerCount();
            // With no listeners, nothing is taken from the pool.
            if (targetListenerCount > 0)
            {
                var dispatchList = ListPool<Action>.Get(targetListenerCount);
                // Working from a snapshot means a listener removed by an earlier listener in this
                // pass is still called, and a once listener re-added in its own callback waits for
                // the next Dispatch. Example: two persistent listeners and one once listener give
                // a count of 3 and three calls; the next Dispatch has a count of 2.
                GetDispatchList(dispatchList);
                foreach (var listener in dispatchList)
                {
                    listener();
                }
                
                ListPool<Action>.Pool(dispatchList);
            }
        }
    }


    public class Signal<T>
        : ASignal<Action<T>>, ISignal<T>
    {
        public void Dispatch(T param)
        {
            int targetListenerCount = GetListenerCount();
            if (targetListenerCount > 0)
            {
                // Same steps as Dispatch above, with the single argument passed to each listener.
                var dispatchList = ListPool<Action<T>>.Get(targetListenerCount);
                GetDispatchList(dispatchList);
                foreach (var listener in dispatchList)
                {
                    listener(param);
                }
                
                ListPool<Action<T>>.Pool(dispatchList);
            }
        }
    }

    public class Signal<T, U> : ASignal<Action<T, U>>, ISignal<T, U>
    {
        public void Dispatch(T param, U param2)
        {
            int targetListenerCount = GetListenerCount();
            if (targetListenerCount > 0)
            {
                // Same snapshot-then-call steps, with both arguments passed to each listener in
                // order.
                var dispatchList = ListPool<Action<T, U>>.Get(targetListenerCount);
                GetDispatchList(dispatchList);
                foreach (var listener in dispatchList)
                {
                    listener(param, param2);
                }
                
                ListPool<Action<T, U>>.Pool(dispatchList);
            }
        }
    }

    public class Signal<T1, T2, T3> : ASignal<Action<T1, T2, T3>>, ISignal<T1, T2, T3>
    {
        public void Dispatch(T1 param, T2 param2, T3 param3)
        {
            int targetListenerCount = GetListenerCount();
            if (targetListenerCount > 0)
            {
                // Same steps again, with the three arguments passed in order.
                var dispatchList = ListPool<Action<T1, T2, T3>>.Get(targetListenerCount);
                GetDispatchList(dispatchList);
                foreach (var listener in dispatchList)
                {
                    listener(param, param2, param3);
                }
                
                ListPool<Action<T1, T2, T3>>.Pool(dispatchList);
            }
        }
    }

    public class Signal<T1, T2, T3, T4> : ASignal<Action<T1, T2, T3, T4>>, ISignal<T1, T2, T3, T4>
    {
        public void Dispatch(T1 param, T2 param2, T3 param3, T4 param4)
        {
            int targetListenerCount = GetListenerCount();
            if (targetListenerCount > 0)
            {
                // Same steps again, with the four arguments passed in order.
                var dispatchList = ListPool<Action<T1, T2, T3, T4>>.Get(targetListenerCount);
                GetDispatchList(dispatchList);
                foreach (var listener in dispatchList)
                {
                    listener(param, param2, param3, param4);
                }
                
                ListPool<Action<T1, T2, T3, T4>>.Pool(dispatchList);
            }
        }
    }
}
