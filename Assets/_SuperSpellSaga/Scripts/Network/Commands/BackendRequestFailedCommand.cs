/*
 * Handles a failed backend request by passing its exception to the ErrorService found through
 * GlobalContext. NetworkConfigDefinition binds this command to the backend-request-failed signal.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Network.Commands
{
    public class BackendRequestFailedCommand : ICommand<Type, Exception>
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(BackendRequestFailedCommand));
        
        public void Execute(Type requestType, Exception exception)
        {
            GlobalContext.GetService<ErrorService>().HandleBackendError(exception);
        }
    }
}
