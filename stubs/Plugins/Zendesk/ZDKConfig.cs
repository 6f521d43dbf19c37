// Stand-in for the Zendesk Unity SDK: the SDK set-up; keeps the settings, talks to no Zendesk server.
using System.Collections;
using UnityEngine;

namespace ZendeskSDK
{
    public static class ZDKConfig
    {
        public static string Url { get; private set; }
        public static string AppId { get; private set; }
        public static string ClientId { get; private set; }
        public static string UserIdentity { get; private set; }
        public static string UserLocale { get; private set; }
        public static bool ArticleVotingEnabled { get; private set; }
        public static Hashtable CustomFields { get; private set; }

        public static void Initialize(GameObject gameObject, string zendeskUrl, string applicationId, string oauthClientId)
        {
            Url = zendeskUrl;
            AppId = applicationId;
            ClientId = oauthClientId;
        }

        public static void AuthenticateJwtUserIdentity(string jwtUserIdentifier)
        {
            UserIdentity = jwtUserIdentifier;
        }

        public static void SetArticleVotingEnabled(bool enabled)
        {
            ArticleVotingEnabled = enabled;
        }

        public static void SetUserLocale(string locale)
        {
            UserLocale = locale;
        }

        public static void SetCustomFields(Hashtable customFields)
        {
            CustomFields = customFields;
        }

        /// <summary>Takes a result string the native side sent back; there is no native side here.</summary>
        public static void CallbackResponse(string results)
        {
        }
    }
}
