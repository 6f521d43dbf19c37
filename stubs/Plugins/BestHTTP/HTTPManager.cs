// Stand-in for BestHTTP: the shared HTTP client and the queue that hands finished requests back to the main loop.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        internal static readonly HttpRequestOptionsKey<TimeSpan> ConnectTimeoutOption = new HttpRequestOptionsKey<TimeSpan>("BestHTTP.ConnectTimeout");

        private static readonly ConcurrentQueue<Action> finished = new ConcurrentQueue<Action>();
        private static HTTPUpdateRunner runner;
        // Bumped when the runner goes (the engine's reset): requests sent before it are not answered after it.
        private static int generation;

        /// <summary>
        /// BestHTTP opens and manages its own connections, but here every request goes through this
        /// one shared System.Net.Http client; its own timeout is turned off, so the limits come
        /// from each request: the connect timeout is applied in Connect and the overall timeout by
        /// the token in HTTPRequest.
        /// </summary>
        internal static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { ConnectCallback = Connect })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        /// <summary>Opens the connection within the request's connect timeout.</summary>
        private static async ValueTask<System.IO.Stream> Connect(SocketsHttpConnectionContext context, CancellationToken token)
        {
            TimeSpan limit;
            if (!context.InitialRequestMessage.Options.TryGetValue(ConnectTimeoutOption, out limit))
            {
                limit = TimeSpan.FromSeconds(20);
            }

            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            using (CancellationTokenSource connectTimeout = new CancellationTokenSource(limit))
            using (CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource(token, connectTimeout.Token))
            {
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, linked.Token).ConfigureAwait(false);
                    return new NetworkStream(socket, true);
                }
                catch (OperationCanceledException) when (connectTimeout.IsCancellationRequested && !token.IsCancellationRequested)
                {
                    socket.Dispose();
                    throw new ConnectTimeoutException(context.DnsEndPoint);
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
        }

        internal static bool IsConnectTimeout(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is ConnectTimeoutException)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void EnsureRunner()
        {
            if (runner != null)
            {
                return;
            }
            GameObject holder = new GameObject("[BestHTTP]");
            UnityEngine.Object.DontDestroyOnLoad(holder);
            runner = holder.AddComponent<HTTPUpdateRunner>();
        }

        internal static int Generation
        {
            get { return generation; }
        }

        internal static void Deliver(int sentIn, Action completion)
        {
            lock (finished)
            {
                if (sentIn == generation)
                {
                    finished.Enqueue(completion);
                }
            }
        }

        /// <summary>Runs the callbacks of the requests finished since the last frame.</summary>
        internal static void OnUpdate()
        {
            Action completion;
            while (finished.TryDequeue(out completion))
            {
                try
                {
                    completion();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        internal static void RunnerDestroyed(HTTPUpdateRunner destroyed)
        {
            if (runner == destroyed)
            {
                runner = null;
                lock (finished)
                {
                    generation++;
                    finished.Clear();
                }
            }
        }

        private sealed class ConnectTimeoutException : TimeoutException
        {
            public ConnectTimeoutException(DnsEndPoint endPoint)
                : base("Connecting to " + endPoint.Host + ":" + endPoint.Port + " timed out")
            {
            }
        }
    }
}
