/*
 * Base for this game's backend requests. It fills the user id from the global game state and the
 * device id from the system service. It also offers ready-made exception handlers that request
 * subclasses pass to SendRequest.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Network.Requests;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Network.RemoteRequests
{
    public abstract class ASuperSpellBackendRequest<TBackendRequest> : ABackendRequest<TBackendRequest>
        where TBackendRequest : ABackendRequest<TBackendRequest>, new()
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ASuperSpellBackendRequest<TBackendRequest>));


        public override string UserId => (string) GlobalContext.GetModel<IGameState>().User.PlayerId;
        public override string DeviceId => GlobalContext.GetService<SystemService>().GetDeviceId();

        /// <summary>
        /// Routes a failure into BackendRequestFailedSignal tagged with the concrete request type,
        /// so listeners can tell which request failed.
        /// </summary>
        public static Action<Exception> DefaultExceptionHandler =>
            GlobalContext.GetSignal<BackendRequestFailedSignal>().Dispatch<TBackendRequest>;

        /// <summary>
        /// Logs the message and stack trace at error level without dispatching the failure signal;
        /// LogWarnHandler below does the same at warning level.
        /// </summary>
        public static Action<Exception> LogExceptionHandler => LogException;


        private static void LogException(Exception ex)
        {
            LOGGER.LogError("{0}\n{1}", ex.Message, ex.StackTrace);
        }

        public static Action<Exception> LogWarnHandler => LogWarning;

        private static void LogWarning(Exception ex)
        {
            LOGGER.LogWarning("{0}\n{1}", ex.Message, ex.StackTrace);
        }
        
    }
}
