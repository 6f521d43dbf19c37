// Stand-in for the game's backend server: a small HTTP server on 127.0.0.1 that answers every path the game's requests send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// Listens on 127.0.0.1 on a free port; its address is <see cref="Endpoint"/>, which goes into
    /// the game's connection info. A request is "{endpoint}{path}?apiKey=..&amp;userId=..&amp;deviceId=..",
    /// bodies both ways are encoded with <see cref="BackendCodec"/>. Answers the version check and
    /// the paths of the route files (UserRoutes, ClanRoutes, SocialRoutes, RewardRoutes); an unknown
    /// path is answered 404. An error reply carries {"errorCode": name} where the game reads one.
    /// Requests are answered one at a time, on the listening thread.
    /// </summary>
    public partial class BackendServer : IDisposable
    {
        private readonly string apiKey;
        private readonly NewPlayerSetup setup;
        private readonly BackendCodec codec;
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Func<Call, Reply>> routes = new Dictionary<string, Func<Call, Reply>>();

        /// <summary>
        /// Paths sent before the game knows its user id.
        /// </summary>
        private static readonly HashSet<string> NO_ACCOUNT_PATHS = new HashSet<string> { "user/login", "user/getbyaccount" };
        private Thread thread;

        /// <param name="aesKey">The AES key of the connection info.</param>
        /// <param name="apiKey">The API key of the connection info; requests with another key are refused (403).</param>
        public BackendServer(string aesKey, string apiKey, NewPlayerSetup setup)
        {
            this.apiKey = apiKey;
            this.setup = setup;
            codec = new BackendCodec(aesKey);
            Accounts = new AccountStore(setup);

            AddUserRoutes();
            AddClanRoutes();
            AddSocialRoutes();
            AddRewardRoutes();
            AddEventRoutes();
        }

        public AccountStore Accounts { get; private set; }

        /// <summary>
        /// The server started last in this process and not yet disposed, or null: the room server's
        /// match results go to it.
        /// </summary>
        public static BackendServer Current { get; private set; }

        /// <summary>
        /// "http://127.0.0.1:{port}/" once started.
        /// </summary>
        public string Endpoint { get; private set; }

        /// <summary>
        /// Takes a port the system reports free; should another process take it first, the next
        /// free port is tried.
        /// </summary>
        public void Start()
        {
            for (int attempt = 1; ; attempt++)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                Endpoint = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Clear();
                listener.Prefixes.Add(Endpoint);
                try
                {
                    listener.Start();
                    break;
                }
                catch (HttpListenerException) when (attempt < 3)
                {
                }
            }

            thread = new Thread(Listen) { IsBackground = true, Name = "Backend stand-in" };
            thread.Start();
            Current = this;
        }

        public void Dispose()
        {
            if (Current == this)
            {
                Current = null;
            }
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                Reply reply;
                try
                {
                    reply = Answer(context.Request);
                }
                catch (Exception)
                {
                    reply = Reply.Error(400, null);
                }

                try
                {
                    context.Response.StatusCode = reply.StatusCode;
                    if (reply.Body != null)
                    {
                        byte[] data = codec.Encode(reply.Body);
                        context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The caller or the server closed the connection first: the answer has no one to go to.
                }
            }
        }

        private Reply Answer(HttpListenerRequest request)
        {
            if (!string.IsNullOrEmpty(apiKey) && request.QueryString["apiKey"] != apiKey)
            {
                return Reply.Error(403, null);
            }

            string path = request.Url.AbsolutePath.Trim('/');
            if (path.StartsWith("version/") || path == "version")
            {
                // Every version the game names is taken as valid.
                return path.Length > "version/".Length ? Reply.Empty : Reply.Error(400, "UpdateVersion");
            }

            Func<Call, Reply> route;
            if (!routes.TryGetValue(path, out route))
            {
                return Reply.Error(404, null);
            }

            Call call = new Call
            {
                UserId = request.QueryString["userId"],
                Body = codec.Decode(ReadBody(request))
            };
            if (!NO_ACCOUNT_PATHS.Contains(path))
            {
                call.User = Accounts.Find(call.UserId);
                if (call.User == null)
                {
                    return Reply.Error(404, "NotExisting");
                }
                CountMatchResults(call.User);
            }
            return route(call);
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                request.InputStream.CopyTo(stream);
                return stream.ToArray();
            }
        }

        private class Call
        {
            public string UserId;
            public JToken Body;
            public JObject User;

            public string Value(string name)
            {
                return Get<string>(name);
            }

            /// <summary>
            /// The body's field, or the type's default when the body or the field is missing.
            /// </summary>
            public T Get<T>(string name)
            {
                JToken token = Body != null && Body.Type == JTokenType.Object ? Body[name] : null;
                return token == null || token.Type == JTokenType.Null ? default(T) : token.ToObject<T>();
            }
        }

        private class Reply
        {
            public static readonly Reply Empty = new Reply { StatusCode = 200 };

            public int StatusCode;
            public JToken Body;

            public static Reply Of(JToken body)
            {
                return new Reply { StatusCode = 200, Body = body };
            }

            /// <summary>
            /// The game reads "NotExisting" for a thing (clan, player, match, map slot, spell) that does not exist.
            /// </summary>
            public static Reply NotExisting()
            {
                return Error(404, "NotExisting");
            }

            /// <summary>
            /// A request this server turns down without a code of the game's (HTTP 400: the game's
            /// generic backend error).
            /// </summary>
            public static Reply Refused()
            {
                return Error(400, null);
            }

            public static Reply Error(int statusCode, string errorCode)
            {
                return new Reply
                {
                    StatusCode = statusCode,
                    Body = errorCode == null ? null : new JObject { ["errorCode"] = errorCode }
                };
            }
        }
    }
}
