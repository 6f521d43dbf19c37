/*
 * Sends backend requests through BestHttpBackendConnection to an HttpListener on a free local
 * port, and checks both ends. On the server side it checks the path, user id and decoded body; on
 * the client side, the value or BackendException that comes back. Server and client share one
 * serializer that encrypts and Base64-encodes bodies, so each side reads what the other wrote.
 * Serve answers exactly one request on a worker thread, while Frames drives the client's promises.
 * xUnit builds a new instance per test, so each test gets its own listener, which Dispose closes.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Galbezo.Network;
using Galbezo.Network.Connection;
using Galbezo.Network.Encrypter;
using Galbezo.Network.Requests;
using Galbezo.Network.Serializer;
using RSG;
using SuperSpellSaga.Network.ConnectionProvider;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Toolbox
{
    /// <summary>
    /// Backend requests sent over HTTP to a small server on 127.0.0.1 that speaks the same
    /// encoding.
    /// </summary>
    public class BackendConnectionTests : IDisposable
    {
        private const string KEY = "0123456789abcdef";

        private readonly HttpListener listener = new HttpListener();
        private readonly string endpoint;
        /// <summary>
        /// Both ends use this one instance, built with KEY and 16, so request and reply bodies
        /// round-trip.
        /// </summary>
        private readonly ISerializer serializer = new Base64Serializer(UnityJsonSerializer.Instance, new DefaultEncrypter(KEY, 16));

        public BackendConnectionTests()
        {
            // Port 0 lets the system choose a free port, and the socket is stopped at once so the
            // HttpListener can take that port.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();

            // HttpListener prefixes must end with a slash.
            endpoint = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(endpoint);
            listener.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        [Fact]
        public void RequestAndReplyTravelEncrypted()
        {
            string path = null;
            string userId = null;
            // The handler records what arrived and answers by joining the two body fields. For
            // example, "Merlin" and 3 give "Merlin:3".
            Serve(request =>
            {
                path = request.Url.AbsolutePath;
                userId = request.QueryString["userId"];
                var body = serializer.Deserialize<BackendGenericPair<string, int>>(ReadBody(request));
                return Reply(200, new BackendString { value = body.valueOne + ":" + body.valueTwo });
            });

            var reply = Frames.Wait(CreateConnection().Send<BackendString>(new TestRequest("user/setname", EHttpMethodType.POST), new BackendGenericPair<string, int> { valueOne = "Merlin", valueTwo = 3 }));

            Assert.Equal("Merlin:3", reply.value);
            // The request path "user/setname" arrives after the endpoint's slash. The user id
            // comes from TestRequest.UserId as the userId query parameter.
            Assert.Equal("/user/setname", path);
            Assert.Equal("player-1", userId);
        }

        [Fact]
        public void ErrorReplyBecomesBackendExceptionWithItsCodes()
        {
            Serve(request => Reply(403, new BackendErrorResponse { errorCode = "Banned" }));

            // A GET with no body. The failure must be a BackendException carrying the status, its
            // HTTP error code, and the backend code parsed from the reply body (Banned).
            var exception = Assert.IsType<BackendException>(WaitForFailure(CreateConnection().Send<BackendString>(new TestRequest("user/get", EHttpMethodType.GET), null)));

            Assert.Equal(403, exception.HttpStatusCode);
            Assert.Equal(EHttpErrorCode.Forbidden, exception.HttpErrorCode);
            Assert.Equal(EBackendErrorCode.Banned, exception.BackendErrorCode);
        }

        [Fact]
        public void OpenModifyingRequestsAreWaitedFor()
        {
            var connection = CreateConnection();
            Serve(request => Reply(200, new BackendString { value = "ok" }));

            // Serve was started before sending, so this single request gets an answer.
            var sent = connection.Send<BackendString>(new TestRequest("user/sethero", EHttpMethodType.POST), new BackendString { value = "hero" });
            var noOpenRequests = false;
            // Checked right after sending: WhenNoOpenRequests must stay pending while the
            // modifying request is open, and must resolve once it completes.
            connection.WhenNoOpenRequests().Then(() => noOpenRequests = true);
            Assert.False(noOpenRequests);

            Frames.Wait(sent);
            Assert.True(noOpenRequests);
        }

        private BestHttpBackendConnection CreateConnection()
        {
            // TestConnectionInfo implements both the endpoint and the API key interface, so the
            // same kind of object is passed for both.
            return new BestHttpBackendConnection(new TestConnectionInfo(endpoint), serializer, new TestConnectionInfo(endpoint));
        }

        private Task Serve(Func<HttpListenerRequest, Tuple<int, byte[]>> handle)
        {
            // Handles exactly one request, with GetContext blocking on the worker thread until it
            // arrives.
            return Task.Run(() =>
            {
                var context = listener.GetContext();
                var answer = handle(context.Request);
                // The status is set before the body is written, because HttpListener sends the
                // headers with the first write.
                context.Response.StatusCode = answer.Item1;
                context.Response.OutputStream.Write(answer.Item2, 0, answer.Item2.Length);
                context.Response.Close();
            });
        }

        private Tuple<int, byte[]> Reply(int statusCode, object body)
        {
            // The reply body goes through the same serializer as the requests.
            return Tuple.Create(statusCode, serializer.Serialize(body));
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (var stream = new MemoryStream())
            {
                // Copies the raw, still-encoded body so the serializer can decode it.
                request.InputStream.CopyTo(stream);
                return stream.ToArray();
            }
        }

        private static Exception WaitForFailure<T>(IPromise<T> promise)
        {
            Exception failure = null;
            // Catch records the rejection, and frames then run until the rejection arrives.
            promise.Catch(ex => failure = ex);
            Frames.RunUntil(() => failure != null);
            return failure;
        }

        private class TestConnectionInfo : IEndpointInfo, IApiKeyInfo
        {
            public TestConnectionInfo(string endpoint)
            {
                Endpoint = endpoint;
            }

            public string Endpoint { get; private set; }
            public string ApiKey => "test-key";
        }

        private class TestRequest : IBackendRequest
        {
            public TestRequest(string path, EHttpMethodType methodType)
            {
                Path = path;
                MethodType = methodType;
            }

            public string Path { get; private set; }
            public EHttpMethodType MethodType { get; private set; }
            public string UserId => "player-1";
            public string DeviceId => "device-1";
            /// <summary>
            /// Counts as modifying, which OpenModifyingRequestsAreWaitedFor relies on.
            /// </summary>
            public bool IsModifyingRequest => true;
            public bool OverrideRetryCount => true;
            public int RetryCount => 0;
            public bool OverrideRequestTimeout => false;
            public float RequestTimeout => 0;
        }
    }
}
