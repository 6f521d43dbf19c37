/*
 * Subscribes listeners to signals of zero, one or two arguments and remembers each pairing, so
 * DisposeBindings can later unsubscribe all of them in one call. The nested Binding classes each
 * hold one signal and listener and remove that listener when disposed.
 */
using System;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.api;
using UnityUtilities.Communication.Signals.api;

namespace GameUtilities.Communication.Registries.impl {
    public class SignalBinder : ISignalBinder {
        /// <summary>
        /// A list, not a set: binding the same listener twice records two entries, and disposal
        /// removes it twice.
        /// </summary>
        private readonly List<IDisposable> commandBindings;

        public SignalBinder() {
            commandBindings = new List<IDisposable>();
        }
            
        public void Bind(ISignal signal, Action listener) {
            // The listener is live immediately; the recorded Binding exists only to undo this
            // subscription.
            signal.AddListener(listener);
            commandBindings.Add(new Binding(signal, listener));
        }

        public void Bind<T>(ISignal<T> signal, Action<T> listener) {
            signal.AddListener(listener);
            commandBindings.Add(new Binding<T>(signal, listener));
        }

        public void Bind<T, U>(ISignal<T, U> signal, Action<T, U> listener) {
            signal.AddListener(listener);
            commandBindings.Add(new Binding<T, U>(signal, listener));
        }

        public void DisposeBindings() {
            foreach (var commandBinding in commandBindings) {
                commandBinding.Dispose();
            }
            // Clearing makes a second call do nothing and lets the binder be reused for new
            // bindings.
            commandBindings.Clear();
        }

        /// <summary>
        /// Keeps the exact delegate passed to Bind, so RemoveListener receives the same listener
        /// that was added.
        /// </summary>
        private class Binding : IDisposable {
            private readonly ISignal signal;
            private readonly Action listener;

            public Binding(ISignal signal, Action listener) {
                this.signal = signal;
                this.listener = listener;
            }

            public void Dispose() {
                signal.RemoveListener(listener);
            }
        }

        private class Binding<T> : IDisposable {
            private readonly ISignal<T> signal;
            private readonly Action<T> listener;

            public Binding(ISignal<T> signal, Action<T> listener) {
                this.signal = signal;
                this.listener = listener;
            }

            public void Dispose() {
                signal.RemoveListener(listener);
            }
        }

        private class Binding<T, U> : IDisposable {
            private readonly ISignal<T, U> signal;
            private readonly Action<T, U> listener;

            public Binding(ISignal<T, U> signal, Action<T, U> listener) {
                this.signal = signal;
                this.listener = listener;
            }

            public void Dispose() {
                signal.RemoveListener(listener);
            }
        }
    }
}
