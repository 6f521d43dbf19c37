// Stand-in for RSG C# Promises: a promise that settles with a value of type PromisedT.
using System;

namespace RSG
{
    /// <summary>
    /// Settles with a value through PromiseBase, running handlers synchronously; each Then or Catch
    /// returns a new promise that settles from this one, and an exception thrown by a callback
    /// rejects that new promise. This stub has only an empty constructor, unlike RSG's Promise,
    /// which also has a constructor that takes a resolver callback and hands it the resolve and
    /// reject functions.
    /// </summary>
    public class Promise<PromisedT> : PromiseBase, IPromise<PromisedT>
    {
        private PromisedT resolveValue;

        public Promise()
        {
        }

        public void Resolve(PromisedT value)
        {
            if (CurState == PromiseState.Pending)
            {
                resolveValue = value;
            }
            SettleResolved();
        }

        public static IPromise<PromisedT> Resolved(PromisedT value)
        {
            Promise<PromisedT> promise = new Promise<PromisedT>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<PromisedT> Rejected(Exception ex)
        {
            Promise<PromisedT> promise = new Promise<PromisedT>();
            promise.Reject(ex);
            return promise;
        }

        /// <summary>Settles target as source settles.</summary>
        internal static void Forward(IPromise<PromisedT> source, Promise<PromisedT> target)
        {
            source.Done(target.Resolve, target.Reject);
        }

        public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            AddHandlers(
                () => Run(onResolved == null ? null : () => onResolved(resolveValue)),
                ex =>
                {
                    if (onRejected == null)
                    {
                        ReportUnhandled(ex);
                        return;
                    }
                    Run(() => onRejected(ex));
                });
        }

        public void Done(Action<PromisedT> onResolved)
        {
            Done(onResolved, null);
        }

        public void Done()
        {
            Done(null, null);
        }

        private static void Run(Action action)
        {
            if (action == null)
            {
                return;
            }

            try
            {
                action();
            }
            catch (Exception ex)
            {
                ReportUnhandled(ex);
            }
        }

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            return Chain(null, onRejected);
        }

        public IPromise<PromisedT> Then(Action<PromisedT> onResolved)
        {
            return Chain(onResolved, null);
        }

        private IPromise<PromisedT> Chain(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            Promise<PromisedT> result = new Promise<PromisedT>();
            AddHandlers(
                () =>
                {
                    try
                    {
                        if (onResolved != null)
                        {
                            onResolved(resolveValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        result.Reject(ex);
                        return;
                    }
                    result.Resolve(resolveValue);
                },
                ex => Promise.RejectAfter(result, onRejected, ex));
            return result;
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            Promise result = new Promise();
            AddHandlers(
                () =>
                {
                    IPromise next;
                    try
                    {
                        next = onResolved(resolveValue);
                    }
                    catch (Exception ex)
                    {
                        result.Reject(ex);
                        return;
                    }
                    next.Done(result.Resolve, result.Reject);
                },
                ex => result.Reject(ex));
            return result;
        }

        public IPromise<TConverted> Then<TConverted>(Func<PromisedT, IPromise<TConverted>> onResolved)
        {
            Promise<TConverted> result = new Promise<TConverted>();
            AddHandlers(
                () =>
                {
                    IPromise<TConverted> next;
                    try
                    {
                        next = onResolved(resolveValue);
                    }
                    catch (Exception ex)
                    {
                        result.Reject(ex);
                        return;
                    }
                    Promise<TConverted>.Forward(next, result);
                },
                ex => result.Reject(ex));
            return result;
        }

        public IPromise<TConverted> Then<TConverted>(Func<PromisedT, TConverted> transform)
        {
            Promise<TConverted> result = new Promise<TConverted>();
            AddHandlers(
                () =>
                {
                    TConverted converted;
                    try
                    {
                        converted = transform(resolveValue);
                    }
                    catch (Exception ex)
                    {
                        result.Reject(ex);
                        return;
                    }
                    result.Resolve(converted);
                },
                ex => result.Reject(ex));
            return result;
        }
    }
}
