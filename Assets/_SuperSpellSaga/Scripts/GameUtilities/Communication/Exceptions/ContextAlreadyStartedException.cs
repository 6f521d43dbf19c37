/*
 * The message names the context's runtime class, not the unique Name the context was created with.
 */
using System;
using GameUtilities.Communication.Configs.impl;

namespace GameUtilities.Communication.Exceptions {
    public class ContextAlreadyStartedException : Exception {
        public ContextAlreadyStartedException (GameContext context) : base(string.Format("The context '{0}' has already been started!", context.GetType().Name)){
        }
    }
}
