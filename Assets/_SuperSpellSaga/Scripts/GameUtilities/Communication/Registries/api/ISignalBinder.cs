using System;
using UnityUtilities.Communication.Signals.api;

namespace GameUtilities.Communication.Registries.api
{
    /// <summary>
    /// Attaches listeners to signals and keeps track of them so they can be detached together.
    /// </summary>
    public interface ISignalBinder
    {
        void Bind(ISignal signal, Action listener);

        void Bind<T>(ISignal<T> signal, Action<T> listener);

        void Bind<T, U>(ISignal<T, U> signal, Action<T, U> listener);
    }
}
