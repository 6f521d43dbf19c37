// Stand-in for the Facebook SDK (Facebook.Unity): not logged in at the start; a login signs in the device's person
// (DevicePerson: one id and name on this machine) with the permissions asked for, until LogOut. The Graph answers
// /me/friends, the one query the game sends, with an empty list: there is no social graph here. Answers come on the
// engine player loop, never inside the call.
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
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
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
            List<string> asked = new List<string>(permissions);
            PlayerLoopQueue.Enqueue(() =>
            {
                AccessToken.CurrentAccessToken = new AccessToken(DevicePerson.Id, asked);
                if (callback != null) callback(new FacebookResult(new Dictionary<string, object>()));
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Dictionary<string, object> friends = new Dictionary<string, object> { { "data", new List<object>() } };
            PlayerLoopQueue.Enqueue(() =>
            {
                if (callback != null) callback(new FacebookResult(friends));
            });
        }
    }

    public class AccessToken
    {
        /// <summary>The logged-in user's token; null when nobody is logged in.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions;
            ExpirationTime = System.DateTime.MaxValue;
        }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }

        /// <summary>The device's login does not expire.</summary>
        public System.DateTime ExpirationTime { get; private set; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult
    {
        public FacebookResult(IDictionary<string, object> resultDictionary)
        {
            ResultDictionary = resultDictionary;
        }

        public string Error
        {
            get { return null; }
        }

        public bool Cancelled
        {
            get { return false; }
        }

        public IDictionary<string, object> ResultDictionary { get; private set; }
    }
}
