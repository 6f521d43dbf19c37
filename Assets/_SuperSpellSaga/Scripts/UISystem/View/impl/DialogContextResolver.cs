/*
 * Routes a dialog context to the first handler, in constructor order, whose SupportsContext
 * accepts it. Returns true if one handled it, and false for null or no match. Order matters: a
 * handler for a base context listed before one for a derived context also takes the derived
 * contexts.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    public class DialogContextResolver
    {
        private readonly List<IDialogContextHandler> contextHandlers;

        public DialogContextResolver(params IDialogContextHandler[] handlers)
        {
            contextHandlers = new List<IDialogContextHandler>(handlers);
        }

        public bool Resolve(IDialogContext context)
        {
            if (context == null)
            {
                return false;
            }
            foreach (IDialogContextHandler contextHandler in contextHandlers)
            {
                if (contextHandler.SupportsContext(context))
                {
                    contextHandler.HandleContext(context);
                    return true;
                }
            }
            return false;
        }
    }
}
