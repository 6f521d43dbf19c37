/*
 * Builds the Flare SDK and its event service, then ties the SDK to game signals: on user load it
 * sets up KTplay login handling, sets the platform user and sends tracking attributes to the
 * backend; on a language change it sends the new display language; on a name change it renames the
 * KTplay profile; and at startup and on return from background it opens any URL carried by a
 * clicked push message. Init must run before RegisterUser, RequestPushPermission or any handler,
 * since they use the flareSdk it creates. Dispose removes the signal listeners that Init added.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using Assets._SuperSpellSaga.Scripts.KTplay.Signals;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Lanralio;
using Lanralio.MiniJSON;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.FlareSDK
{
    public class FlareSDKService : IService, IDisposable, ITrackingService
    {
	    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FlareSDKService));

	    private IFlareSdk flareSdk;

	    private FlareEventService eventService;
	    
	    private bool ktPlayInitialized;
	    
	    public void Init()
	    {
		    LOGGER.LogInfo("Initializing Flare SDK!");
		    flareSdk = new FlareSdkBuilder().Build();
		    eventService = new FlareEventService();
		    eventService.Init(flareSdk);
		    
		    // Registered to fire once, so the platform user and KTplay handling are set up for the
		    // first loaded user only.
		    GlobalContext
			    .GetSignal<UserLoadedSignal>()
			    .AddListenerOnce(RegisterUser);

			GlobalContext
				.GetSignal<LanguageChangedSignal>()
				.AddListener(OnLanguageChanged);

			GlobalContext
				.GetSignal<PlayerNameUpdatedSignal>()
				.AddListener(OnPlayerNameUpdated);

			GlobalContext
				.GetSignal<GameFromBackgroundSignal>()
				.AddListener(OnGameFromBackground);
			
			// Checks at startup for a clicked push message; OnGameFromBackground repeats the check
			// each time the game resumes.
			ConsumePushMessageData();
	    }
	    
	    public void RequestPushPermission()
	    {
		    flareSdk.Plugins.PushMessagePlugin.RequestPushPermission();
	    }

	    public void RegisterUser(User playerProfile)
	    {
		    InitializeKTplay(playerProfile);

		    // Expects FlareSession and its User to be set on the profile; this method does not
		    // check them.
		    flareSdk.SetPlatformUser(playerProfile.FlareSession.User.PlatformUserId, playerProfile.FlareSession.User.Password);
		    UpdateFlareUserAttributes();
	    }

	    public void Dispose()
	    {
		    GlobalContext
			    .GetSignal<UserLoadedSignal>()
			    .RemoveListener(RegisterUser);

		    GlobalContext
			    .GetSignal<LanguageChangedSignal>()
			    .RemoveListener(OnLanguageChanged);

		    GlobalContext
			    .GetSignal<PlayerNameUpdatedSignal>()
			    .RemoveListener(OnPlayerNameUpdated);

		    GlobalContext
			    .GetSignal<GameFromBackgroundSignal>()
			    .RemoveListener(OnGameFromBackground);
	    }

	    public void SendTrackingData(TrackingData trackingData)
	    {
	    }

	    /// <summary>
	    /// Registers the KTplay login callback once; later calls return early.
	    /// </summary>
	    private void InitializeKTplay(User playerProfile)
	    {
		    try
		    {
			    if (ktPlayInitialized)
				    return;

			    // The callback keeps the profile passed on the first call, so each successful
			    // login renames the KTplay profile to that profile's PlayerName.
			    KTAccountManager.SetLoginStatusChangeDelegate((loginSuccess, ktPlayUser) =>
			    {
				    GlobalContext
					    .GetSignal<KTplayLoginStatusChangedSignal>()
					    .Dispatch(loginSuccess);

				    if (!loginSuccess)
					    return;

				    KTAccountManager.setUserProfileLocks(1);
				    UpdateKTplayProfile(playerProfile.PlayerName);
			    });

			    // Set only after registration succeeds, so an exception leaves the flag false and
			    // the next call tries again.
			    ktPlayInitialized = true;
		    }
		    catch (Exception e)
		    {
			    LOGGER.LogInfo("KTPlay exception while registering listeners", e);
		    }
	    }

	    private void UpdateKTplayProfile(string newPlayerName)
	    {
		    try
		    {
			    // Returns quietly when not logged in; the login callback calls this again after a
			    // successful login.
			    if (!KTAccountManager.isLoggedIn())
				    return;

			    LOGGER.LogInfo("Changing KTplay username to {0}", newPlayerName);
			    KTAccountManager.UpdateProfile(newPlayerName, null, 0, delegate(bool success, KTUser user, KTError error)
			    {
				    if (error != null)
					    LOGGER.LogError("Error while updating KTPlay profile {0} {1}", error.code, error.description);
			    });
		    }
		    catch (Exception e)
		    {
			    LOGGER.LogInfo("KTPlay exception while updating user profile", e);
		    }
	    }
	    
	    /// <summary>
	    /// Ignores both arguments and reads the current name from the IGameState model.
	    /// </summary>
	    private void OnPlayerNameUpdated(string oldName, string newName)
	    {
		    var playerName = (string)GlobalContext.GetModel<IGameState>().PlayerName;
		    UpdateKTplayProfile(playerName);
	    }

	    private void OnLanguageChanged()
	    {
		    try
		    {
			    // Sends only the display language, as a JSON object, to the backend's
			    // user-attribute request.
			    var customParameters = new Dictionary<string, object>();
			    LanguageDefinition languageDefinition = GlobalContext.GetService<LocalizationService>().GetCurrentLanguage();
			    customParameters.Add("display_language", languageDefinition.FlareCode);

			    string json = Json.Serialize(customParameters);

			    if (customParameters.Count > 0)
			    {
				    UpdateUserAttributesBackendRequest.SendRequest(json, false).Done();
			    }
		    }
		    catch (Exception e)
		    {
			    LOGGER.LogException("Flare-Tracking Exception", e);
		    }
	    }

	    private void UpdateFlareUserAttributes()
	    {
		    try
		    {
			    // Sends only when the SDK reports new attributes; display_language is added to the
			    // dictionary the SDK returns, and if that dictionary already has the key, Add
			    // throws and the catch logs it.
			    if (flareSdk.HasNewTrackingUserAttributes())
			    {
				    Dictionary<string, object> customParameters = flareSdk.GetTrackingUserAttributes();
				    LanguageDefinition languageDefinition = GlobalContext.GetService<LocalizationService>().GetCurrentLanguage();
				    customParameters.Add("display_language", languageDefinition.FlareCode);

				    string json = Json.Serialize(customParameters);

				    if (customParameters.Count > 0)
				    {
					    UpdateUserAttributesBackendRequest.SendRequest(json, false).Done();
				    }
			    }
		    }
		    catch (Exception e)
		    {
			    LOGGER.LogException("Flare-Tracking Exception", e);
		    }
	    }

	    private void OnGameFromBackground(TimeSpan awayDuration)
	    {
		    ConsumePushMessageData();
	    }
	    
	    private void ConsumePushMessageData()
	    {
		    var pushMessageData = flareSdk.Plugins.PushMessagePlugin.ConsumeClickedPushMessageData();
		    const string KEY_OPEN_URL = "openUrl";

		    // Nothing happens when there is no data, no openUrl key, or an empty URL; a value that
		    // is not a string makes the cast throw, and this method does not catch that.
		    if (pushMessageData == null || !pushMessageData.ContainsKey(KEY_OPEN_URL))
			    return;

		    string urlToOpen = (string)pushMessageData[KEY_OPEN_URL];
		    if (!string.IsNullOrEmpty(urlToOpen))
			    Application.OpenURL(urlToOpen);
	    }
    }
}
