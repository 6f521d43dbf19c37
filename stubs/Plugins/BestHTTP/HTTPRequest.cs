// Stand-in for BestHTTP: a request sent through System.Net.Http; the callback runs on the engine's main loop. With no
// internet reachability (the device offline) a request fails as a connection that cannot be made.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public class HTTPRequest
    {
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            ConnectTimeout = TimeSpan.FromSeconds(20);
            Timeout = TimeSpan.FromSeconds(60);
            State = HTTPRequestStates.Initial;
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; private set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        /// <summary>The body sent with the request.</summary>
        public byte[] RawData { get; set; }

        public TimeSpan ConnectTimeout { get; set; }

        public TimeSpan Timeout { get; set; }

        public HTTPRequestStates State { get; internal set; }

        public Exception Exception { get; internal set; }

        public HTTPResponse Response { get; internal set; }

        /// <summary>Starts the request; it may be sent again once its callback has run.</summary>
        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            Exception = null;
            Response = null;
            HTTPManager.EnsureRunner();
            int sentIn = HTTPManager.Generation;
            bool offline = UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable;
            Task.Run(() => Run(sentIn, offline));
            return this;
        }

        private async Task Run(int sentIn, bool offline)
        {
            State = HTTPRequestStates.Processing;
            HTTPResponse response = null;
            HTTPRequestStates state;
            Exception error = null;
            using (CancellationTokenSource timeout = new CancellationTokenSource(Timeout))
            {
                try
                {
                    if (offline)
                    {
                        throw new HttpRequestException("Network is unreachable.");
                    }
                    // BestHTTP builds and writes the request itself, but here it becomes a
                    // System.Net.Http message sent through HTTPManager's shared client, carrying
                    // the method, the URI, RawData as the body and the connect timeout.
                    using (HttpRequestMessage message = new HttpRequestMessage(ToHttpMethod(MethodType), Uri))
                    {
                        if (RawData != null)
                        {
                            message.Content = new ByteArrayContent(RawData);
                        }
                        message.Options.Set(HTTPManager.ConnectTimeoutOption, ConnectTimeout);
                        using (HttpResponseMessage answer = await HTTPManager.Client.SendAsync(message, timeout.Token).ConfigureAwait(false))
                        {
                            byte[] data = await answer.Content.ReadAsByteArrayAsync(timeout.Token).ConfigureAwait(false);
                            response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, data);
                        }
                    }
                    state = HTTPRequestStates.Finished;
                }
                catch (Exception ex)
                {
                    error = ex;
                    if (HTTPManager.IsConnectTimeout(ex))
                    {
                        state = HTTPRequestStates.ConnectionTimedOut;
                    }
                    else if (timeout.IsCancellationRequested)
                    {
                        state = HTTPRequestStates.TimedOut;
                    }
                    else
                    {
                        state = HTTPRequestStates.Error;
                    }
                }
            }

            HTTPManager.Deliver(sentIn, () =>
            {
                State = state;
                Exception = error;
                Response = response;
                if (Callback != null)
                {
                    Callback(this, response);
                }
            });
        }

        private static HttpMethod ToHttpMethod(HTTPMethods method)
        {
            switch (method)
            {
                case HTTPMethods.Head: return HttpMethod.Head;
                case HTTPMethods.Post: return HttpMethod.Post;
                case HTTPMethods.Put: return HttpMethod.Put;
                case HTTPMethods.Delete: return HttpMethod.Delete;
                case HTTPMethods.Patch: return HttpMethod.Patch;
                default: return HttpMethod.Get;
            }
        }
    }
}
