/*
 * Adapts the game's support interface to the Zendesk SDK. Initialize creates a GameObject carrying
 * a ZendeskBridge and hands it to ZDKConfig with the configured ids. It then authenticates the
 * user id as a JWT identity, and results arriving through the bridge are fed back into
 * ZDKConfig.CallbackResponse. Before showing the help center or request list, it pushes user
 * fields, tags and ticket custom fields built from the current game state. Update counting is
 * delegated to a ZendeskUpdateProvider created in the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Support.Helpers;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using ZendeskSDK;
using User = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs.User;

namespace Assets._SuperSpellSaga.Scripts.Support
{
    public class ZendeskImpl : ISupportToolImpl
    {

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ZendeskImpl));

        private readonly ZendeskConfig config;

        private readonly IRequestUpdateProvider updateProvider;

        public ZendeskImpl(ZendeskConfig config)
        {
            this.config = config;

            // Created once per instance, so SupportService's controller keeps polling through this
            // same provider.
            updateProvider = new ZendeskUpdateProvider();
        }

        public void Initialize(string userId)
        {
            // Each call creates a new GameObject and bridge; SupportService's isInitialized guard
            // keeps this to a single call.
            var gameObject = new GameObject("[ZenDesk]");
            var zendeskBridge = gameObject.AddComponent<ZendeskBridge>();
            zendeskBridge.OnResultReceived += OnResultReceived;

            ZDKConfig.Initialize(gameObject, config.Url, config.AppId, config.ClientId);
            ZDKConfig.AuthenticateJwtUserIdentity(userId);
            ZDKConfig.SetArticleVotingEnabled(false);

            LOGGER.LogInfo("Zendesk initialized.");
        }

        public IRequestUpdateProvider GetUpdateProvider()
        {
            return updateProvider;
        }

        public void ShowHelpCenter()
        {
            // Runs before the screen opens but does not wait for the SDK callbacks, so the screen
            // may open before the fields and tags are confirmed.
            UpdateUserAttributes();

            ZDKHelpCenter.ShowHelpCenter(new ZDKHelpCenter.HelpCenterOptions
            {
                ArticleVoting = false,
                CollapseSections = true,
                ContactUsButtonVisibility = ZDKHelpCenter.ContactUsButtonVisibility.ArticleListAndArticle
            });
        }

        public void ShowRequestList()
        {
            UpdateUserAttributes();

            ZDKRequests.ShowRequestList();
        }

        /// <summary>
        /// languageCode is the current language's ZendeskLocaCode, supplied by SupportService at
        /// initialization and on every language change.
        /// </summary>
        public void SetLanguage(string languageCode)
        {
            LOGGER.LogInfo("Language set to {0}.", languageCode);
            ZDKConfig.SetUserLocale(languageCode);
        }

        private void UpdateUserAttributes()
        {
            var user = GlobalContext.GetModel<IGameState>().User;

            var tags = BuildTags(user);

            // Failures of these two calls are only logged by OnUserFieldsUpdated and
            // OnUserTagsSet; nothing is retried.
            ZDKUserProvider.SetUserFields(CreateUserCustomFields(user), OnUserFieldsUpdated);
            ZDKUserProvider.AddTags(tags, OnUserTagsSet);

            ZDKConfig.SetCustomFields(CreateTicketCustomFields(user));
        }

        /// <summary>
        /// Always includes the two fixed tags; PayUser is added only for a strictly positive
        /// PremiumScore, so a score of 0 gives two tags and a score of 3 gives three.
        /// </summary>
        private string[] BuildTags(User user)
        {
            List<string> tags = new List<string>();
            tags.Add("SSH");
            tags.Add("Android");
            
            if (user.PremiumScore.Value > 0)
            {
                tags.Add("PayUser");
            }

            return tags.ToArray();
        }

        /// <summary>
        /// premium_score is sent in string form via ToString, so a score of 12 becomes "12"; the
        /// device entry comes from Unity's SystemInfo.deviceModel.
        /// </summary>
        private Hashtable CreateUserCustomFields(User user)
        {
            return new Hashtable
            {
                {"user_id", user.PlayerId},
                {"user_tag", user.PlayerTag},
                {"user_name", user.PlayerName},
                {"device", SystemInfo.deviceModel},
                {"premium_score", user.PremiumScore.Value.ToString()}
            };
        }

        /// <summary>
        /// Keys are passed to the SDK as given; the version value joins GameVersion and BuildNumber
        /// with '#', so 1.4 and 210 give "1.4#210".
        /// </summary>
        private Hashtable CreateTicketCustomFields(User user)
        {
            var customFields = new Hashtable
            {
                {"360000896159", user.PlayerTag},
                { "360000896139", user.PlayerName},
            };

            var gameData = GlobalContext.GetModel<GameDatabaseModel>().Database.GameData;
            var version = $"{gameData.GameVersion}#{gameData.BuildNumber}";
            customFields.Add("360000912540", version);
            
            return customFields;
        }

        /// <summary>
        /// Completes the round trip started by the bridge: the raw result string goes back to the
        /// SDK unchanged.
        /// </summary>
        private void OnResultReceived(string results)
        {
            LOGGER.LogDebug("Results received: {0}", results);

            ZDKConfig.CallbackResponse(results);
        }

        /// <summary>
        /// A non-null error ends the callback after logging its code and description; only success
        /// logs the info line.
        /// </summary>
        private void OnUserFieldsUpdated(Hashtable userFields, ZDKError error)
        {
            if (error != null)
            {
                LOGGER.LogError("UserFields: {0} - {1}", error.Code, error.Description);
                return;
            }

            LOGGER.LogInfo("User fields updated.");
        }

        private void OnUserTagsSet(ArrayList tags, ZDKError error)
        {
            if (error != null)
            {
                LOGGER.LogError("UserTags: {0} - {1}", error.Code, error.Description);
                return;
            }

            LOGGER.LogInfo("User tags updated.");
        }

        private void ApplyiOSTheme()
        {
            var appearance = new IOSAppearance();

            appearance.StartWithBaseTheme();
            appearance.SetPrimaryTextColor(new ZenColor(0f, 0f, 0f));
            appearance.SetSecondaryTextColor(new ZenColor(0f, 0f, 0f));
            appearance.SetPrimaryBackgroundColor(new ZenColor(1f, 1f, 1f));
            appearance.SetSecondaryBackgroundColor(new ZenColor(1f, 0.718f, 0f));

            appearance.SetMetaTextColor(new ZenColor(0.5f, 1f, 0.7f));
            appearance.SetEmptyBackgroundColor(new ZenColor(0.5f, 0.5f, 0f));
            appearance.SetSeparatorColor(new ZenColor(0.5f, 0.5f, 0.5f));
            appearance.SetInputFieldColor(new ZenColor(0f, 0f, 0f));
            appearance.SetInputFieldBackgroundColor(new ZenColor(1f, 1f, 1f));

            appearance.ApplyTheme();
        }

    }

}
