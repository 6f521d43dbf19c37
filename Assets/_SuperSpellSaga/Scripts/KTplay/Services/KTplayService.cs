/*
 * Connects the game to KTplay through an IKTplayController. It handles the controller's events,
 * logs in once the first user has loaded, and after a successful login pushes the current language
 * and player name. Controller callbacks become global signals, notification entries, online-status
 * changes and audio muting. HasNewActivity and IsAvailable cache the last reported values, so
 * their signals fire only on change. Show clears the KTplay notifications before opening the view,
 * and OnOpened and OnClosed share a timestamp to measure how long the view stayed open.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.KTplay.Interface;
using Assets._SuperSpellSaga.Scripts.KTplay.Signals;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using System;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.Assertions;

namespace Assets._SuperSpellSaga.Scripts.KTplay.Services
{
	public class KTplayService : IService, IDisposable
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(KTplayService));
        private readonly IKTplayController controller;

        /// <summary>
        /// Written by OnOpened and read by OnClosed to compute the open duration, using local time
        /// from DateTime.Now.
        /// </summary>
        private DateTime ktPlayOpenedTimestamp;
		
		/// <summary>
		/// Whether new activity is available for the player
		/// </summary>
		public bool HasNewActivity { get; private set; }

		/// <summary>
		/// Whether the ktplay service is available. Doesnt indicate whether ktplay is loaded.
		/// </summary>
		public bool IsAvailable { get; private set; }

		public bool IsShowing
        {
			get { return controller.IsShowing(); }
        }

		public KTplayService(IKTplayController controller)
        {
			this.controller = controller;
			// Clears both notification kinds at construction, so no KTplay badge shows until the
			// controller reports new activity.
			GlobalContext.GetService <NotificationService>().RemoveNotificationsOfEvent((int)ENotification.FriendRequest);
			GlobalContext.GetService <NotificationService>().RemoveNotificationsOfEvent((int)ENotification.GeneralActivity);

			// Each controller event maps to one listener below. The login listener drives the
			// language and name updates.
			controller.OnLoginStatusChanged += OnLoginStatusChanged;
			controller.OnAvailabilityChanged += OnAvailabilityChanged;
			controller.OnStartSound += OnSoundStart;
			controller.OnStopSound += OnSoundStop;
			controller.OnActivityStatusChanged += OnActivityStatusChanged;
			controller.OnViewAppeared += OnOpened;
			controller.OnViewDisappeared += OnClosed;
			
			//The user can enable notification but evertytime the lobby loads the notification is overriden. Maybe the ktplay sdk is bugy.
			controller.SetNotificationEnabled(false);
						
			// Login waits for the first loaded user. Language changes and name updates are
			// listened to for the whole lifetime and act only through the controller.
			GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(OnUserLoaded);
			GlobalContext.GetSignal<Features.Localization.Signals.LanguageChangedSignal>().AddListener(UpdateLanguage);
			GlobalContext.GetSignal<PlayerNameUpdatedSignal>().AddListener(OnPlayerNameUpdated);

			HasNewActivity = false;
		}
		private void OnUserLoaded(Features.SpellSystem.EffectSystem.VOs.User user)
        {
			LOGGER.LogInfo("Initializing KTplay");
            // The player id is used as the KTplay game user id.
            controller.Login(user.PlayerId);
		}

        public void Show()
        {
			LOGGER.LogInfo("Opening KTplay.");
			// Both notification kinds are removed before the view opens, so the badges are gone
			// once KTplay is showing.
			GlobalContext.GetService<NotificationService>().RemoveNotificationsOfEvent((int)ENotification.FriendRequest);
			GlobalContext.GetService<NotificationService>().RemoveNotificationsOfEvent((int)ENotification.GeneralActivity);
			controller.Show();
        }

        public void Hide()
        {
            controller.Hide();
        }

        public bool IsEnabled()
        {
            return controller.IsEnabled();
        }

		/// <summary>
		/// Checks if the SDK is ready to be used
		/// </summary>
		public bool IsReadyToUse()
        {
			bool isLoggedIn = controller.IsLoggedIn();
			// Both must hold. For example, enabled but not logged in gives false.
			return controller.IsEnabled() && isLoggedIn;
		}
		
		public void Dispose()
        {
			controller.OnStartSound -= OnSoundStart;
			controller.OnStopSound -= OnSoundStop;
			controller.OnActivityStatusChanged -= OnActivityStatusChanged;
		}
		#region Listeners
		private void OnAvailabilityChanged(bool available)
        {
            // IsAvailable starts false, so a first true report, or any later change, dispatches
            // KTplayAvailabilityChangedSignal. A repeated value is dropped.
            if (available != IsAvailable)
            {
				LOGGER.LogInfo("KTplay availability changed to {0}", available);
				IsAvailable = available;
				GlobalContext.GetSignal<KTplayAvailabilityChangedSignal>().Dispatch(available);
			}
        }

		private void OnOpened()
        {
			LOGGER.LogInfo("KTplay window opened.");
			// Records the opening time and marks the player's online status as being in KTplay.
			ktPlayOpenedTimestamp = DateTime.Now;
			GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.KT_PLAY);
			GlobalContext.GetSignal<KTplayOpenedSignal>().Dispatch();
		}

		private void OnClosed()
		{
			LOGGER.LogInfo("KTplay window closed.");				
			// Measured from the last OnOpened. For example, opened at 10:00:00 and closed at
			// 10:02:30 gives a span of 2.5 minutes. The online status is then set to MENU.
			TimeSpan timeOpen = DateTime.Now - ktPlayOpenedTimestamp;
			GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.MENU);			
            GlobalContext.GetSignal<KTplayClosedSignal>().Dispatch(timeOpen);
		}				

		private void OnLoginStatusChanged(bool success)
        {
            // The signal goes out on success and failure alike. Only success pushes the language
            // and the player name taken from the game state.
            GlobalContext.GetSignal<KTplayLoginStatusChangedSignal>().Dispatch(success);
            if (success)
            {
				UpdateLanguage();
                controller.SetPlayerName(GlobalContext.GetModel<IGameState>().PlayerName);
            }
		}

		/// <summary>
		/// Returns early when KTplay is disabled or the current language has no KtPlayLocaCode.
		/// Otherwise it sets that code with no alternate language and only logs whether the
		/// controller accepted it.
		/// </summary>
		private void UpdateLanguage()
        {
            if (!controller.IsEnabled())
            {
				LOGGER.LogDebug("KTplay disabled. Will not update language.");
				return;
            }
            var locaService = GlobalContext.GetService<LocalizationService>();
			var language = locaService.GetCurrentLanguage();
			if(string.IsNullOrEmpty(language.KtPlayLocaCode))
            {
				LOGGER.LogDebug("Language {0} is not supported.", language.LanguageName);
				return;
            }

			if (controller.SetLanguage(language.KtPlayLocaCode, null))
            {
				LOGGER.LogDebug("Set KTPlay language to {0}", language.LanguageName);
			} else
            {
				LOGGER.LogDebug("Could not set KTPlay language to {0}", language.LanguageName);
			}
		}

		/// <summary>
		/// Only the new name is passed on. The controller decides whether an update is actually
		/// sent.
		/// </summary>
		private void OnPlayerNameUpdated(string oldName, string newName)
        {
			LOGGER.LogDebug("Sound started.");
			controller.SetPlayerName(newName);
		}

		/// <summary>
		/// The same owner object is passed here and in OnSoundStop, so the disable and enable calls
		/// pair up in the audio service.
		/// </summary>
		private void OnSoundStart()
        {
			LOGGER.LogDebug("Sound started.");
			//Itunes won't let user play sound over our games sound.
			GlobalContext.GetService<AudioPlayerService>().SetAudioEnabled(this, false);
        }

		private void OnSoundStop()
		{
			LOGGER.LogDebug("Sound stopped.");
			//Itunes won't let user play sound over our games sound.
			GlobalContext.GetService<AudioPlayerService>().SetAudioEnabled(this, true);
		}

		private void OnActivityStatusChanged(bool hasNewActivity)
        {
			// Acts only on a change from the cached value. For example, reports of true, true,
			// false add the notifications once and remove them once.
			if(hasNewActivity != HasNewActivity)
            {
				LOGGER.LogInfo("Activity status changed. HasNew: {0}", hasNewActivity);			
				HasNewActivity = hasNewActivity;
				if (HasNewActivity)
				{
					// Any new activity adds both the general activity and the friend request
					// notification entries.
					GlobalContext.GetService<NotificationService>().AddNotification((int)ENotification.GeneralActivity, 0);
					GlobalContext.GetService<NotificationService>().AddNotification((int)ENotification.FriendRequest, 0);
				}
                else
				{
					GlobalContext.GetService<NotificationService>().RemoveNotificationsOfEvent((int)ENotification.FriendRequest);
					GlobalContext.GetService<NotificationService>().RemoveNotificationsOfEvent((int)ENotification.GeneralActivity);
					
				}
				GlobalContext.GetSignal<KTplayActivityStatusChangedSignal>().Dispatch(hasNewActivity);
			}
		}
        #endregion
    }
}
