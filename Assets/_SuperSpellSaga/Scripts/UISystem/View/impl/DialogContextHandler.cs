/*
 * Typed adapter for IDialogContextHandler: SupportsContext checks the runtime type, and the
 * untyped HandleContext casts and forwards. HandleContext therefore expects to be called only
 * after SupportsContext returned true; an unsupported context would throw on the cast.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public abstract class DialogContextHandler<T> : IDialogContextHandler where T : IDialogContext
    {
        protected abstract void HandleContext(T context);

        public virtual bool SupportsContext(IDialogContext context)
        {
            return context is T;
        }

        public void HandleContext(IDialogContext context)
        {
            HandleContext((T)context);
        }
    }
}
