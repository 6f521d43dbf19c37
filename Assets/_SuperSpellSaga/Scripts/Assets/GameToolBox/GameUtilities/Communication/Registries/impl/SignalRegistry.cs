using System;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.api;
using UnityUtilities.Communication.Signals.api;

namespace Assets.GameToolBox.GameUtilities.Communication.Registries.impl
{
    /// <summary>
    /// Holds one instance per signal type. Signals are never bound by hand: the first Get of a
    /// type creates it, and every later Get returns that same instance.
    /// </summary>
    public class SignalRegistry : IRegistry<IBaseSignal>
    {
        private readonly Dictionary<Type, IBaseSignal> signals;

        public SignalRegistry()
        {
            signals = new Dictionary<Type, IBaseSignal>();
        }

        public T Get<T>() where T : IBaseSignal
        {
            IBaseSignal signal;
            if (!signals.TryGetValue(typeof(T), out signal))
            {
                signal = Activator.CreateInstance<T>();
                signals.Add(typeof(T), signal);
            }

            return (T)signal;
        }

        public IEnumerable<Type> GetBindings()
        {
            return signals.Keys;
        }
    }
}
