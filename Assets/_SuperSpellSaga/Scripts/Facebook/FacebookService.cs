/*
 * Manages the Facebook SDK session: initialization after the user profile loads, login and logout,
 * and the friend list. Each path that learns the login state reports it through
 * UpdateFacebookIdSignal, with the user id or an empty string. A logged-in session also loads
 * friends and subscribes to ReloadFacebookFriendsSignal for later reloads, and a fresh login
 * offers account restore by Facebook id. Friends collect in a list deduplicated by id and sent
 * whole through UpdateFacebookFriendsSignal after each load; that list is only created in Init.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Native;
using Assets._SuperSpellSaga.Scripts.Network;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Facebook.Unity;
using RSG;
using Galbezo.Scripts.Logger;

#endregion


namespace Assets._SuperSpellSaga.Scripts.Facebook
{
    public class FacebookService : IService
    {
        #region Fields

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FacebookService));

        /// <summary>
        /// Cumulative friend list; entries are added by id and never removed here, even on logout.
        /// </summary>
        private List<FacebookFriend> friends;

        /// <summary>
        /// Pending login shared by overlapping Login calls; cleared when a login is cancelled or
        /// fails, and on Logout.
        /// </summary>
        private Promise facebookLoginPromise;

        #endregion


        #region Properties

        public bool IsLoggedIn => FB.IsLoggedIn;

        private AccessToken CurrentAccessToken => AccessToken.CurrentAccessToken;

        #endregion


        #region Methods

        public void Init()
        {
            this.friends = new List<FacebookFriend>();

            // SDK setup waits for the first UserLoadedSignal only; later user loads do not run it
            // again.
            GlobalContext.GetSignal<UserLoadedSignal>()
                .AddListenerOnce(playerProfile =>
                {
                    if (!FB.IsInitialized)
                    {
                        LOGGER.LogInfo("Initializing Facebook!");
                        // Initialization is asynchronous; OnFacebookInitialized continues the
                        // flow.
                        FB.Init(
                            this.OnFacebookInitialized,
                            this.OnHideUnity);
                    }
                    else
                    {
                        FB.ActivateApp();
                        this.PostInitFB();
                    }
                });
        }

        /// <summary>
        /// Resolves at once when already logged in and hands back the pending promise while a login
        /// is in progress. It rejects when the network service reports no internet. Otherwise it
        /// starts a login with the public_profile, email and user_friends read permissions, and
        /// OnLoginResult settles the promise.
        /// </summary>
        public IPromise Login()
        {
            LOGGER.LogInfo("Requesting Login with FB!");

            if (IsLoggedIn)
            {
                LOGGER.LogInfo("Already logged in FB!");
                return Promise.Resolved();
            }
            
            if (this.facebookLoginPromise != null)
            {
                return facebookLoginPromise;
            }

            if (!GlobalContext.GetService<NetworkService>().InternetReachable(true, false))
            {
                return Promise.Rejected(new Exception("No Internet"));
            }

            this.facebookLoginPromise = new Promise();

            FB.LogInWithReadPermissions(new List<string>()
            {
                "public_profile",
                "email",
                "user_friends"
            }, this.OnLoginResult);

            return this.facebookLoginPromise;
        }

        public void Logout()
        {
            LOGGER.LogInfo("Requesting Logout from FB!");

            FB.LogOut();

            // Dropping the promise lets the next Login start a new SDK login. Removing the
            // listener stops ReloadFacebookFriendsSignal from requesting friends, and the empty id
            // reports the logged-out state.
            this.facebookLoginPromise = null;
            GlobalContext.GetSignal<ReloadFacebookFriendsSignal>().RemoveListener(this.LoadFriends);
            GlobalContext.GetSignal<UpdateFacebookIdSignal>().Dispatch(string.Empty);
        }

        /// <summary>
        /// Reports the session found after initialization. A logged-in session gets the same id
        /// dispatch, friend load and reload subscription as a fresh login, but no account restore.
        /// </summary>
        private void PostInitFB()
        {
            if (FB.IsLoggedIn)
            {
                LOGGER.LogInfo("User is logged in into FB!");
                GlobalContext.GetSignal<UpdateFacebookIdSignal>().Dispatch(this.CurrentAccessToken.UserId);
                this.PrintPermissionsAndExpirationTime();

                this.LoadFriends();
                GlobalContext.GetSignal<ReloadFacebookFriendsSignal>().AddListener(this.LoadFriends);
            }
            else
            {
                LOGGER.LogInfo("User is not logged into FB... maybe they will decide to do it!");
                GlobalContext.GetSignal<UpdateFacebookIdSignal>().Dispatch(string.Empty);
            }
        }

        private void LoadFriends()
        {
            LOGGER.LogInfo("Requesting Friend!");
            // Requests the friends edge of the Graph API; the response arrives in OnLoadedFriends.
            FB.API("/me/friends", HttpMethod.GET, this.OnLoadedFriends);
        }

        private void OnLoadedFriends(IGraphResult result)
        {
            if (result.Cancelled)
            {
                LOGGER.LogWarning("FB LoadFriends got cancelled, error: {0}", result.Error);
                return;
            }

            if (!String.IsNullOrEmpty(result.Error))
            {
                LOGGER.LogWarning("FB LoadFriends got an error, error: {0}", result.Error);
                return;
            }
            
            // The Graph response keeps the friends under "data" as a list of dictionaries holding
            // "id" and "name".
            List<object> dataList = result.ResultDictionary["data"] as List<object>;

            if (dataList == null)
            {
                LOGGER.LogWarning("dataList is null!");
                return;
            }

            LOGGER.LogInfo("Found {0} Friends!", dataList.Count);

            foreach (var entry in dataList)
            {
                var friendEntry = entry as Dictionary<string, object>;

                if (friendEntry == null)
                {
                    LOGGER.LogWarning("friendEntry is null!");
                    continue;
                }

                // Skips ids already known, so reloads add only new friends, but the dispatched
                // list still holds every known friend. The count logged above is the size of this
                // response, not the number added.
                if (!this.friends.Exists(x => x.Id == (string) friendEntry["id"]))
                {
                    var friend = new FacebookFriend
                    {
                        Id = friendEntry["id"] as string,
                        Name = friendEntry["name"] as string
                    };

                    this.friends.Add(friend);
                    LOGGER.LogDebug("New Friend: {0}", friend);
                }
            }

            GlobalContext.GetSignal<UpdateFacebookFriendsSignal>().Dispatch(this.friends);
        }

        private void PrintPermissionsAndExpirationTime()
        {
            string permissions = "";
            // Builds a string such as "[email][public_profile]" for the log line.
            foreach (string permission in this.CurrentAccessToken.Permissions)
            {
                permissions += String.Format("[{0}]", permission);
            }

            LOGGER.LogInfo("Facebook:\nUserId: {0}\nExpiration: {1}\nPermissions:{2}",
                                     this.CurrentAccessToken.UserId, 
                                     this.CurrentAccessToken.ExpirationTime,
                                     permissions);
        }

        private void PrintFriends()
        {
        }

        /// <summary>
        /// Cancellation and failure reject and clear the pending promise so Login can be retried.
        /// On success the promise is resolved before the restore flow starts, so Login callers
        /// continue while the restore lookup and dialog run.
        /// </summary>
        private void OnLoginResult(ILoginResult result)
        {
            if (result.Cancelled)
            {
                LOGGER.LogInfo( "User cancelled login");
                this.facebookLoginPromise.Reject(new Exception("User cancelled login"));
                this.facebookLoginPromise = null;
                return;
            }

            if (FB.IsLoggedIn)
            {
                LOGGER.LogInfo( "User is logged in into FB!");
                GlobalContext.GetSignal<UpdateFacebookIdSignal>().Dispatch(AccessToken.CurrentAccessToken.UserId);
                this.PrintPermissionsAndExpirationTime();

                this.LoadFriends();
                GlobalContext.GetSignal<ReloadFacebookFriendsSignal>().AddListener(this.LoadFriends);
                this.facebookLoginPromise.Resolve();
          
                // Only the Facebook id is passed, so GetCloudService shows Facebook in the restore
                // dialog.
                AccountHelper.ShowDefaultAccountRestore(null, null, AccessToken.CurrentAccessToken.UserId);
            }
            else
            {
                LOGGER.LogWarning( "Facebook login failed! Error: {0}", result.Error);
                this.facebookLoginPromise.Reject(new Exception(result.Error));
                this.facebookLoginPromise = null;
            }
        }

        /// <summary>
        /// IsInitialized is checked again before use; on failure only a warning is logged and no id
        /// is dispatched from this path.
        /// </summary>
        private void OnFacebookInitialized()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                this.PostInitFB();
            }
            else
            {
                LOGGER.LogWarning("Failed to Initialize the Facebook SDK");
            }
        }

        private void OnHideUnity(bool isGameShown)
        {
        }

        #endregion
    }
}
