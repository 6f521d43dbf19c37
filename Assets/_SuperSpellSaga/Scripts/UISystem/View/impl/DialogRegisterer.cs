using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    /// <summary>
    /// Finds the dialog that belongs to a context type, for opening a dialog by its context alone.
    /// A context is named after its dialog with "Context" appended (SpellUnlockDialogContext opens
    /// SpellUnlockDialog, PopUpDialogContext opens PopupDialog; case is ignored). Each lookup is
    /// made once per context type and kept.
    /// </summary>
    public static class DialogRegisterer
    {
        private const string CONTEXT_SUFFIX = "Context";

        private static readonly Dictionary<Type, Type> dialogTypesByContext = new Dictionary<Type, Type>();

        /// <summary>
        /// Returns null when no dialog carries the context's name.
        /// </summary>
        public static Type GetDialogType(IDialogContext context)
        {
            if (context == null)
            {
                return null;
            }

            Type contextType = context.GetType();
            Type dialogType;
            if (!dialogTypesByContext.TryGetValue(contextType, out dialogType))
            {
                dialogType = FindDialogType(contextType);
                dialogTypesByContext[contextType] = dialogType;
            }
            return dialogType;
        }

        private static Type FindDialogType(Type contextType)
        {
            string contextName = contextType.Name;
            if (!contextName.EndsWith(CONTEXT_SUFFIX, StringComparison.Ordinal))
            {
                return null;
            }

            string dialogName = contextName.Substring(0, contextName.Length - CONTEXT_SUFFIX.Length);
            foreach (Type type in typeof(ADialog).Assembly.GetTypes())
            {
                if (!type.IsAbstract
                    && typeof(ADialog).IsAssignableFrom(type)
                    && string.Equals(type.Name, dialogName, StringComparison.OrdinalIgnoreCase))
                {
                    return type;
                }
            }
            return null;
        }
    }
}
