// Stand-in for RSG C# Promises: the settling and handler bookkeeping shared by both promise kinds.
using System;
using System.Collections.Generic;

namespace RSG
{
    /// <summary>
    /// Holds the state and the waiting handlers. Handlers run synchronously: at once when the
    /// promise is already settled, otherwise in the order added when it settles.
    /// </summary>
    public abstract class PromiseBase
    {
        private List<Action> resolveHandlers;
        private List<Action<Exception>> rejectHandlers;
        private Exception rejectionException;

        public PromiseState CurState { get; private set; }

        protected Exception RejectionException
        {
            get { return rejectionException; }
        }

        protected void AddHandlers(Action onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Resolved)
            {
                onResolved();
                return;
            }

            if (CurState == PromiseState.Rejected)
            {
                onRejected(rejectionException);
                return;
            }

            if (resolveHandlers == null)
            {
                resolveHandlers = new List<Action>();
                rejectHandlers = new List<Action<Exception>>();
            }

            resolveHandlers.Add(onResolved);
            rejectHandlers.Add(onRejected);
        }

        /// <summary>Moves to Resolved and runs the waiting resolve handlers.</summary>
        protected void SettleResolved()
        {
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("Attempt to resolve a promise that is already in state: " + CurState + ", a promise can only be resolved when it is still in state: " + PromiseState.Pending);
            }

            CurState = PromiseState.Resolved;
            List<Action> handlers = resolveHandlers;
            ClearHandlers();
            if (handlers == null)
            {
                return;
            }

            foreach (Action handler in handlers)
            {
                handler();
            }
        }

        public void Reject(Exception ex)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("Attempt to reject a promise that is already in state: " + CurState + ", a promise can only be rejected when it is still in state: " + PromiseState.Pending);
            }

            rejectionException = ex;
            CurState = PromiseState.Rejected;
            List<Action<Exception>> handlers = rejectHandlers;
            ClearHandlers();
            if (handlers == null)
            {
                return;
            }

            foreach (Action<Exception> handler in handlers)
            {
                handler(ex);
            }
        }

        private void ClearHandlers()
        {
            resolveHandlers = null;
            rejectHandlers = null;
        }

        /// <summary>Reports a rejection that reached a Done without a rejection handler.</summary>
        protected static void ReportUnhandled(Exception ex)
        {
            Promise.PropagateUnhandledException(ex);
        }
    }
}
