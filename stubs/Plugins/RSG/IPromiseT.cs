// Stand-in for RSG C# Promises: a promise that settles with a value of type PromisedT.
using System;

namespace RSG
{
    public interface IPromise<PromisedT>
    {
        void Done(Action<PromisedT> onResolved, Action<Exception> onRejected);

        void Done(Action<PromisedT> onResolved);

        void Done();

        /// <summary>Observes a rejection; the returned promise settles as this one does.</summary>
        IPromise<PromisedT> Catch(Action<Exception> onRejected);

        /// <summary>Runs onResolved with the value and passes the value on.</summary>
        IPromise<PromisedT> Then(Action<PromisedT> onResolved);

        IPromise Then(Func<PromisedT, IPromise> onResolved);

        IPromise<TConverted> Then<TConverted>(Func<PromisedT, IPromise<TConverted>> onResolved);

        IPromise<TConverted> Then<TConverted>(Func<PromisedT, TConverted> transform);
    }
}
