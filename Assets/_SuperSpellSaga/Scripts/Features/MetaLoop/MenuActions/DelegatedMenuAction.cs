/*
 * Turns a delegate into a menu action. The Action<Action> form receives the finished callback and
 * must invoke it itself. The plain Action form runs the delegate and then reports finished
 * synchronously right after it.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions
{
    public class DelegatedMenuAction : IMenuAction
    {
        private readonly Action<Action> functor;

        public DelegatedMenuAction(Action<Action> functor)
        {
            this.functor = functor;
        }

        public DelegatedMenuAction(Action functor)
        {
            this.functor = finishedCallback =>
            {
                functor.Invoke();
                finishedCallback.Invoke();
            };
        }

        /// <inheritdoc />
        public void Execute(Action finishedCallback)
        {
            functor.Invoke(finishedCallback);
        }
    }
}
