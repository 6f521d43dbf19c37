using GameUtilities.Communication.Services.impl;
using Packages.Syrarel.Runtime.Attributes;
using Galbezo.Scripts.Logger;
using System;
using UnityEngine;
using UnityUtilities.Extensions;


namespace Assets._SuperSpellSaga.Scripts.KTplay.Interface
{
	public class KTplayController : IKTplayController
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(KTplayController));

		public event Action<bool> OnLoginStatusChanged;
		public event Action<bool> OnAvailabilityChanged;
		public event Action OnViewAppeared;
		public event Action OnViewDisappeared;
		public event Action OnStartSound;
		public event Action OnStopSound;
		public event Action<bool> OnActivityStatusChanged;

		public KTplayController()
		{
#if UNITY_IPHONE || UNITY_ANDROID
            KTPlay.SetViewDidAppearDelegate(OnViewDidAppear);
			KTPlay.SetViewDidDisappearDelegate(OnViewDidDisappear);
			KTPlay.SetSoundStartDelegate(OnSoundStarted);
			KTPlay.SetSoundStopDelegate(OnSoundStopped);
			KTPlay.SetActivityStatusChangedDelegate(ActivityStatusChanged);
			KTPlay.SetAvailabilityChangedDelegate(AvailabilityChanged);
#endif
		}

		public bool IsShowing()
		{
			return KTPlay.IsShowing();
		}

		/// <summary>
		/// Shows the ktplay userinterface
		/// </summary>
		public void Show()
		{
#if UNITY_IPHONE || UNITY_ANDROID
			KTPlay.Show();
#endif
		}

		public void Hide()
		{
#if UNITY_IPHONE || UNITY_ANDROID
			try
            {
				KTPlay.Dismiss();
			}
            catch(Exception exc)
            {
				LOGGER.LogError("Error while trying to close KTplay window", exc);
			}
#endif
		}

		public void Login(string userId)
		{
#if UNITY_IPHONE || UNITY_ANDROID
			try
			{
				KTAccountManager.SetLoginStatusChangeDelegate(OnLoginResponseReceived);				
				KTAccountManager.LoginWithGameUser(userId, LoginCallback);
				
            }
            catch (Exception exc)
            {
				LOGGER.LogInfo("KTPlay exception while initializing.", exc);
			}			
#endif
		}

		private void LoginCallback(KTUser user, KTError error)
        {
			if(error != null)
            {
				LOGGER.LogError("Error occured while logging in: {0} - {1}", error.code, error.description);
				return;
			}
			LOGGER.LogDebug("Logged in successfully.");
		}

		public void SetPlayerName(string playerName)
		{
			try
			{
				if (KTAccountManager.isLoggedIn())
				{
					KTAccountManager.UpdateProfile(playerName, null, 0, OnProfileUpdateResponse);
				}
			}
			catch (Exception exc)
			{
				LOGGER.LogInfo("KTPlay exception while setting user name", exc);
			}
		}

		public bool SetLanguage(string preferredLanguage, string alternateLanguage)
		{
#if UNITY_IPHONE || UNITY_ANDROID
			return KTPlay.SetLanguage(preferredLanguage, alternateLanguage);
#endif
			return false;
		}

		public void SetNotificationEnabled(bool enabled)
		{
#if UNITY_IPHONE || UNITY_ANDROID
			KTPlay.SetNotificationEnabled(enabled);
#endif
		}

		public bool IsEnabled()
		{
#if UNITY_IPHONE || UNITY_ANDROID
			return KTPlay.IsEnabled();
#endif
			return false;
		}

		public bool IsLoggedIn()
        {
#if UNITY_IPHONE || UNITY_ANDROID
			return KTAccountManager.isLoggedIn();
#endif
			return false;
        }

		private void OnLoginResponseReceived(bool loginSuccess, KTUser user)
        {
#if !UNITY_EDITOR
			if (loginSuccess)
			{
				KTAccountManager.setUserProfileLocks(1);
			}
#endif
			OnLoginStatusChanged?.Invoke(loginSuccess);
		}

		
		private void OnProfileUpdateResponse(bool success, KTUser user, KTError error)
        {
			if(error != null)
            {
				LOGGER.LogError("Error while updating KTPlay profile {0} {1}", error.code, error.description);
				return;
			}

			LOGGER.LogDebug("Update KTplay user name: {0}!", success);
		}

		private void AvailabilityChanged(bool isenabled)
        {
			OnAvailabilityChanged.TryInvoke(isenabled);
		}

		private void OnViewDidAppear()
        {
			OnViewAppeared.TryInvoke();
		}

		private void OnViewDidDisappear()
        {
			OnViewDisappeared.TryInvoke();
		}

		private void OnSoundStarted()
        {
			OnStartSound.TryInvoke();
        }

		private void OnSoundStopped()
        {
			OnStopSound.TryInvoke();
        }

		private void ActivityStatusChanged(bool hasNewActivity)
        {
			OnActivityStatusChanged.TryInvoke(hasNewActivity);
		}
	}
}
