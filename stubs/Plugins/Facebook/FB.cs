// Stand-in for the Facebook SDK (Facebook.Unity): initialises, but the user is never logged in; login and Graph requests answer
// with an error. Answers come on the engine player loop, never inside the call.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    public static class FB
    {
        private const string NotAvailable = "Facebook is not available on this platform";

        public static bool IsInitialized { get; private set; }

        /// <summary>Nobody is ever logged in here.</summary>
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            PlayerLoopQueue.Enqueue(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Answer(callback);
        }

        public static void LogOut() { }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Answer(callback);
        }

        private static void Answer<T>(FacebookDelegate<T> callback) where T : IResult
        {
            if (callback == null) return;
            T result = (T)(IResult)new FacebookResult(NotAvailable);
            PlayerLoopQueue.Enqueue(() => callback(result));
        }
    }

    public class AccessToken
    {
        /// <summary>Null: there is no logged-in user.</summary>
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }

        public System.DateTime ExpirationTime { get; private set; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult
    {
        public FacebookResult(string error)
        {
            Error = error;
        }

        public string Error { get; private set; }

        public bool Cancelled
        {
            get { return false; }
        }

        public IDictionary<string, object> ResultDictionary
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
