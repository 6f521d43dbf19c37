// Stand-in for RSG C# Promises: a promise that settles without a value.
using System;

namespace RSG
{
    public class Promise : PromiseBase, IPromise
    {
        public Promise()
        {
        }

        public void Resolve()
        {
            SettleResolved();
        }

        public static IPromise Resolved()
        {
            Promise promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            Promise promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        /// <summary>A rejection that reached a Done without a rejection handler (or an exception
        /// thrown by a Done handler) is logged through the engine's log.</summary>
        internal static void PropagateUnhandledException(Exception ex)
        {
            // RSG's Promise instead raises its static UnhandledException event here, writes
            // nothing to the log itself, and does nothing when no handler is attached.
            UnityEngine.Debug.LogException(ex);
        }

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            AddHandlers(
                () => Run(onResolved),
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

        public void Done(Action onResolved)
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

        public IPromise Catch(Action<Exception> onRejected)
        {
            // RSG's Catch throws on a null handler and resolves the returned promise once the
            // handler has run without throwing; this one accepts null, and after the handler it
            // rejects the returned promise with the same exception.
            return Chain(null, onRejected);
        }

        public IPromise Then(Action onResolved)
        {
            return Chain(onResolved, null);
        }

        private IPromise Chain(Action onResolved, Action<Exception> onRejected)
        {
            Promise result = new Promise();
            AddHandlers(
                () =>
                {
                    try
                    {
                        if (onResolved != null)
                        {
                            onResolved();
                        }
                    }
                    catch (Exception ex)
                    {
                        result.Reject(ex);
                        return;
                    }
                    result.Resolve();
                },
                ex => RejectAfter(result, onRejected, ex));
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            Promise result = new Promise();
            AddHandlers(
                () =>
                {
                    IPromise next;
                    try
                    {
                        next = onResolved();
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

        public IPromise<TConverted> Then<TConverted>(Func<IPromise<TConverted>> onResolved)
        {
            Promise<TConverted> result = new Promise<TConverted>();
            AddHandlers(
                () =>
                {
                    IPromise<TConverted> next;
                    try
                    {
                        next = onResolved();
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

        public IPromise<TConverted> Then<TConverted>(Func<TConverted> onResolved)
        {
            Promise<TConverted> result = new Promise<TConverted>();
            AddHandlers(
                () =>
                {
                    TConverted converted;
                    try
                    {
                        converted = onResolved();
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

        /// <summary>Runs the rejection handler, then rejects result with the same exception
        /// (or with the one the handler threw).</summary>
        internal static void RejectAfter(PromiseBase result, Action<Exception> onRejected, Exception ex)
        {
            if (onRejected != null)
            {
                try
                {
                    onRejected(ex);
                }
                catch (Exception thrown)
                {
                    result.Reject(thrown);
                    return;
                }
            }
            result.Reject(ex);
        }
    }
}
