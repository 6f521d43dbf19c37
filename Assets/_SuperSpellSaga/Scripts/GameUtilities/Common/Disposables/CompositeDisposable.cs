/*
 * Collects disposables so one Dispose call releases all of them; the HashSet keeps each instance
 * once, so attaching it twice disposes it once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GameUtilities.Common.Disposables {
    public class CompositeDisposable : IDisposable, IEnumerable<IDisposable> {
        private readonly HashSet<IDisposable> disposables;

        public CompositeDisposable() {
            disposables = new HashSet<IDisposable>();
        }

        public void Attach(IDisposable disposable) {
            disposables.Add(disposable);
        }

        public void Detach(IDisposable disposable) {
            disposables.Remove(disposable);
        }

        public IEnumerator<IDisposable> GetEnumerator() {
            return disposables.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public void Dispose() {
            foreach (var disposable in disposables) {
                disposable.Dispose();
            }
            // Clearing means a second Dispose does nothing; a disposable that attaches or detaches
            // here while being disposed changes the set mid-enumeration, and the enumerator
            // throws.
            disposables.Clear();
        }
    }
}
