using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using BestHTTP;
using Galbezo.Network;
using Galbezo.Network.Connection;
using Galbezo.Network.Requests;
using Galbezo.Network.Serializer;
using RSG;
using UnityEngine;

namespace SuperSpellSaga.Network.ConnectionProvider
{
    /// <summary>
    /// Sends backend requests over HTTP with BestHTTP.
    /// A request goes to the endpoint followed by "/" and the request path, with the API key, the
    /// user id and the device id as query parameters "apiKey", "userId" and "deviceId"; a body is
    /// written with the serializer. A 2xx reply is read with the serializer (an empty reply gives
    /// the default value); any other reply fails with a BackendException whose backend error code
    /// is read from the reply's errorCode, when it has one.
    /// Connection timeouts are retried, request timeouts only for GET requests, since a timed out
    /// POST may already have been carried out.
    /// </summary>
    public class BestHttpBackendConnection : IBackendConnetion
    {
        private const string API_KEY_PARAMETER = "apiKey";
        private const string USER_ID_PARAMETER = "userId";
        private const string DEVICE_ID_PARAMETER = "deviceId";

        private readonly IEndpointInfo endpoint;
        private readonly ISerializer serializer;
        private readonly IApiKeyInfo apiKeyInfo;

        private float connectionTimeout = 2f;
        private float requestTimeout = 10f;
        private int retryCount = 3;

        private int openModifyingRequests;
        private readonly List<Promise> noOpenRequestPromises = new List<Promise>();

        public BestHttpBackendConnection(IEndpointInfo endpoint, ISerializer serializer, IApiKeyInfo apiKeyInfo)
        {
            this.endpoint = endpoint;
            this.serializer = serializer;
            this.apiKeyInfo = apiKeyInfo;
        }

        /// <summary>
        /// In seconds.
        /// </summary>
        public void SetConnectionTimeout(float timeout)
        {
            connectionTimeout = timeout;
        }

        /// <summary>
        /// In seconds; a request may override it.
        /// </summary>
        public void SetRequestTimeout(float timeout)
        {
            requestTimeout = timeout;
        }

        /// <summary>
        /// How often a timed out request is sent again; a request may override it.
        /// </summary>
        public void SetRetryTime(int count)
        {
            retryCount = count;
        }

        public IPromise<TResponse> Send<TResponse>(IBackendRequest request, object body)
        {
            var promise = new Promise<TResponse>();
            var leftRetries = request.OverrideRetryCount ? request.RetryCount : retryCount;
            var timeout = request.OverrideRequestTimeout ? request.RequestTimeout : requestTimeout;

            if (request.IsModifyingRequest)
            {
                openModifyingRequests++;
            }

            var uri = new Uri(endpoint.Endpoint.TrimEnd('/') + "/" + request.Path
                              + "?" + API_KEY_PARAMETER + "=" + Uri.EscapeDataString(apiKeyInfo.ApiKey ?? string.Empty)
                              + "&" + USER_ID_PARAMETER + "=" + Uri.EscapeDataString(request.UserId ?? string.Empty)
                              + "&" + DEVICE_ID_PARAMETER + "=" + Uri.EscapeDataString(request.DeviceId ?? string.Empty));
            var method = request.MethodType == EHttpMethodType.GET ? HTTPMethods.Get : HTTPMethods.Post;
            var httpRequest = new HTTPRequest(uri, method, (sentRequest, response) =>
            {
                if (IsRetryable(sentRequest) && leftRetries > 0)
                {
                    leftRetries--;
                    sentRequest.Send();
                    return;
                }

                try
                {
                    promise.Resolve(ReadResponse<TResponse>(sentRequest, response));
                }
                catch (Exception exception)
                {
                    promise.Reject(exception);
                }
                finally
                {
                    if (request.IsModifyingRequest)
                    {
                        OnModifyingRequestClosed();
                    }
                }
            });

            httpRequest.ConnectTimeout = TimeSpan.FromSeconds(connectionTimeout);
            httpRequest.Timeout = TimeSpan.FromSeconds(timeout);
            if (body != null)
            {
                httpRequest.RawData = serializer.Serialize(body);
            }
            httpRequest.Send();

            return promise;
        }

        public IPromise WhenNoOpenRequests()
        {
            if (openModifyingRequests == 0)
            {
                return Promise.Resolved();
            }

            var promise = new Promise();
            noOpenRequestPromises.Add(promise);
            return promise;
        }

        private void OnModifyingRequestClosed()
        {
            openModifyingRequests--;
            if (openModifyingRequests > 0)
            {
                return;
            }

            var waiting = new List<Promise>(noOpenRequestPromises);
            noOpenRequestPromises.Clear();
            foreach (var waitingPromise in waiting)
            {
                waitingPromise.Resolve();
            }
        }

        private static bool IsRetryable(HTTPRequest request)
        {
            return request.State == HTTPRequestStates.ConnectionTimedOut
                   || (request.State == HTTPRequestStates.TimedOut && request.MethodType == HTTPMethods.Get);
        }

        private TResponse ReadResponse<TResponse>(HTTPRequest request, HTTPResponse response)
        {
            switch (request.State)
            {
                case HTTPRequestStates.Finished:
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                    throw new BackendException("The request to " + request.Uri + " timed out.", EHttpErrorCode.TimeOut, 0);
                default:
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        throw new BackendException("No network connection.", EHttpErrorCode.NoNetworkConnection, request.Exception, 0);
                    }
                    var message = request.Exception != null ? request.Exception.Message : request.State.ToString();
                    throw new BackendException("The server is not reachable: " + message, EHttpErrorCode.ServerNotReachable, request.Exception, 0);
            }

            var data = response.Data;
            if (response.StatusCode >= 200 && response.StatusCode < 300)
            {
                if (data == null || data.Length == 0)
                {
                    return default(TResponse);
                }
                return serializer.Deserialize<TResponse>(data);
            }

            throw new BackendException("The backend answered " + response.StatusCode + " to " + request.Uri,
                ToHttpErrorCode(response.StatusCode), response.StatusCode, ReadBackendErrorCode(data));
        }

        /// <summary>
        /// 401: the account is in use on another device; 409: the client state is out of sync;
        /// 425: the result is not ready yet; 426: the app needs an update.
        /// </summary>
        private static EHttpErrorCode ToHttpErrorCode(int statusCode)
        {
            switch (statusCode)
            {
                case 401:
                    return EHttpErrorCode.MultipleDevices;
                case 403:
                    return EHttpErrorCode.Forbidden;
                case 404:
                    return EHttpErrorCode.NotFound;
                case 408:
                case 504:
                    return EHttpErrorCode.TimeOut;
                case 409:
                    return EHttpErrorCode.OutOfSync;
                case 425:
                    return EHttpErrorCode.NotYetReady;
                case 426:
                    return EHttpErrorCode.NeedToUpdate;
                case 502:
                case 503:
                    return EHttpErrorCode.ServerNotReachable;
                default:
                    return EHttpErrorCode.Error;
            }
        }

        /// <summary>
        /// An error reply that can not be read, or names an unknown code, gives None.
        /// </summary>
        private EBackendErrorCode ReadBackendErrorCode(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return EBackendErrorCode.None;
            }

            try
            {
                var errorResponse = serializer.Deserialize<BackendErrorResponse>(data);
                EBackendErrorCode errorCode;
                if (errorResponse != null && Enum.TryParse(errorResponse.errorCode, true, out errorCode))
                {
                    return errorCode;
                }
            }
            catch (Exception)
            {
            }
            return EBackendErrorCode.None;
        }
    }
}
