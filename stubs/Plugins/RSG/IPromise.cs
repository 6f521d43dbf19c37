// Stand-in for RSG C# Promises: a promise that settles without a value.
using System;

namespace RSG
{
    public interface IPromise
    {
        /// <summary>Calls onResolved or onRejected when settled; a rejection without a handler is reported as unhandled.</summary>
        void Done(Action onResolved, Action<Exception> onRejected);

        void Done(Action onResolved);

        void Done();

        /// <summary>Observes a rejection; the returned promise settles as this one does.</summary>
        IPromise Catch(Action<Exception> onRejected);

        IPromise Then(Action onResolved);

        IPromise Then(Func<IPromise> onResolved);

        IPromise<TConverted> Then<TConverted>(Func<IPromise<TConverted>> onResolved);

        /// <summary>Resolves the returned promise with the value onResolved gives.</summary>
        IPromise<TConverted> Then<TConverted>(Func<TConverted> onResolved);
    }
}
