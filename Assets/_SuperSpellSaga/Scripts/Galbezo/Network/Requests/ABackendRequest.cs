using System;
using Assets._SuperSpellSaga.Scripts.Network;
using Galbezo.Network.Connection;
using GameUtilities.Communication.Registries.impl;
using RSG;

namespace Galbezo.Network.Requests
{
    /// <summary>
    /// Base of the backend requests. A request type names its path and method; the static
    /// SendRequest calls send a new instance through the bound IBackendConnetion.
    /// On failure the exception handler is called and the returned promise is rejected.
    /// With the indicator on, the activity indicator is shown while the request is open, and the
    /// reply is handed on only once the indicator is gone.
    /// </summary>
    public abstract class ABackendRequest<TBackendRequest> : IBackendRequest
        where TBackendRequest : ABackendRequest<TBackendRequest>, new()
    {
        public abstract string Path { get; }
        public abstract EHttpMethodType MethodType { get; }

        public virtual string UserId => string.Empty;
        public virtual string DeviceId => string.Empty;

        public virtual bool IsModifyingRequest => true;

        /// <summary>
        /// When false, the connection's own retry count is used.
        /// </summary>
        public virtual bool OverrideRetryCount => false;
        public virtual int RetryCount => 0;

        /// <summary>
        /// When false, the connection's own request timeout is used.
        /// </summary>
        public virtual bool OverrideRequestTimeout => false;
        public virtual float RequestTimeout => 0;

        public static IPromise<TResponse> SendRequest<TResponse>(object body, bool withIndicator, Action<Exception> exceptionHandler)
        {
            var request = new TBackendRequest();
            var result = new Promise<TResponse>();

            if (withIndicator)
            {
                GlobalContext.GetService<ActivityIndicatorService>().StartIndicator(request);
            }

            GlobalContext.GetService<IBackendConnetion>().Send<TResponse>(request, body).Done(response =>
            {
                if (withIndicator)
                {
                    GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(request, response)
                        .Done(result.Resolve);
                }
                else
                {
                    result.Resolve(response);
                }
            }, exception =>
            {
                if (withIndicator)
                {
                    GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(request);
                }
                if (exceptionHandler != null)
                {
                    exceptionHandler(exception);
                }
                result.Reject(exception);
            });

            return result;
        }

        public static IPromise<TResponse> SendRequest<TResponse>(bool withIndicator = true, Action<Exception> exceptionHandler = null)
        {
            return SendRequest<TResponse>(null, withIndicator, exceptionHandler);
        }

        /// <summary>
        /// Sends the body and ignores what the backend replies.
        /// </summary>
        public static IPromise SendRequest(object body, bool withIndicator, Action<Exception> exceptionHandler)
        {
            return SendRequest<object>(body, withIndicator, exceptionHandler).Then(response => Promise.Resolved());
        }

        public static IPromise SendRequest(bool withIndicator, Action<Exception> exceptionHandler)
        {
            return SendRequest(null, withIndicator, exceptionHandler);
        }
    }
}
