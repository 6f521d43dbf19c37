/*
 * Starts a backend server with fixed keys and new-player settings for each test, disposes it
 * afterwards, and logs in twice through a connection built the way the game builds it.
 * CreateConnection fills the private fields of the connection info and provider by reflection and
 * asks the provider for its connection. Request supplies fixed request properties, and Frames.Wait
 * yields each reply.
 */
using System;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Network.ConnectionProvider;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Galbezo.Network;
using Galbezo.Network.Connection;
using Galbezo.Network.ConnectionProvider;
using Galbezo.Network.Requests;
using RSG;
using SuperSpellSaga.Backend;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Network
{
    /// <summary>
    /// Requests sent through the game's own connection (built by its connection provider from the
    /// connection info) to the backend stand-in on 127.0.0.1, and its replies read back.
    /// </summary>
    public class BackendServerTests : IDisposable
    {
        private const string AES_KEY = "a1i7z9g9m8a1f3s3";
        private const string API_KEY = "test-api-key";

        private readonly BackendServer server;

        public BackendServerTests()
        {
            // A new account gets hero definition 3, spell tree definition 7 and 250 soft currency,
            // which the test checks after the first login.
            server = new BackendServer(AES_KEY, API_KEY, new NewPlayerSetup { HeroDefinitionId = 3, SpellTreeDefinitionId = 7, SoftCurrency = 250 });
            server.Start();
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void LoginCreatesAnAccountAndReturnsItOnTheNextLogin()
        {
            IBackendConnetion connection = CreateConnection(server.Endpoint, API_KEY);

            // The first login sends no user id, so the server creates an account; the second sends
            // the created id and gets the same account back.
            BackendLoginResponse created = Frames.Wait(connection.Send<BackendLoginResponse>(new Request("user/login", EHttpMethodType.POST, ""), Login(null)));
            BackendLoginResponse again = Frames.Wait(connection.Send<BackendLoginResponse>(new Request("user/login", EHttpMethodType.POST, ""), Login(created.user.id)));

            Assert.False(string.IsNullOrEmpty(created.user.id));
            Assert.Equal(250, created.user.softCurrency);
            Assert.Equal(3, Assert.Single(created.user.heroList).heroDefinitionId);
            Assert.Equal(7, created.user.heroList[0].spellTree.spellTreeDefinitionId);
            Assert.Equal(created.user.id, again.user.id);
            Assert.Equal(created.user.tag, again.user.tag);
            // Both logins leave a single account on the server.
            Assert.Equal(1, server.Accounts.Count);
        }

        private static BackendGenericTriple<string, string, string> Login(string userId)
        {
            // The login body is a triple: the user id, null for a new player, and two fixed
            // strings.
            return new BackendGenericTriple<string, string, string> { valueOne = userId, valueTwo = "en", valueThree = "GooglePlay" };
        }

        /// <summary>
        /// The connection info and provider assets as the engine's loader fills them.
        /// </summary>
        private static IBackendConnetion CreateConnection(string endpoint, string apiKey)
        {
            AwsConnectionInfo info = ScriptableObject.CreateInstance<AwsConnectionInfo>();
            SetField(info, "endpoint", endpoint);
            SetField(info, "apiKey", apiKey);
            SetField(info, "aesKey", AES_KEY);
            BestHttpAwsConnectionProvider provider = ScriptableObject.CreateInstance<BestHttpAwsConnectionProvider>();
            // The provider's default connection is the info filled above, and RequestConnection
            // builds the connection from it.
            SetField(provider, "defaultConnection", info);
            return provider.RequestConnection();
        }

        private static void SetField(object target, string name, object value)
        {
            // Throws a NullReferenceException if no private instance field has that name, which
            // fails the test at once.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private class Request : IBackendRequest
        {
            public Request(string path, EHttpMethodType methodType, string userId)
            {
                Path = path;
                MethodType = methodType;
                UserId = userId;
            }

            public string Path { get; private set; }
            public EHttpMethodType MethodType { get; private set; }
            public string UserId { get; private set; }
            public string DeviceId => "device-1";
            public bool IsModifyingRequest => true;
            /// <summary>
            /// Retries are overridden to zero while the default timeout is kept.
            /// </summary>
            public bool OverrideRetryCount => true;
            public int RetryCount => 0;
            public bool OverrideRequestTimeout => false;
            public float RequestTimeout => 0;
        }
    }
}
