/*
 * Sends game tracking events to Amplitude once the first user has loaded. Init subscribes
 * Init_Internal once to UserLoadedSignal. That handler initializes the client with the player id
 * and swaps in the device id from SystemService. It then registers this plugin with
 * TrackingService for the listed names and starts the revenue tracker. SendTrackingData flattens
 * each event's attributes, metrics and object attributes into one property map and logs it under
 * the event's tracking name.
 */
using System;
using System.Collections.Generic;
using GameUtilities.Communication.Services.api;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.AmplitudeSDK
{
	public class AmplitudePlugin : IService, IDisposable, ITrackingService
	{
		private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AmplitudePlugin));

		private AmplitudeRevenueTrackingService revenueTracker;
		
		/// <summary>
		/// Registered only inside Init_Internal, so the plugin is not registered for any of these
		/// names until the first user has loaded.
		/// </summary>
		private static readonly List<string> TRACKING_EVENTS = new List<string>
		{
			"Tutorial",
			"battle",
			"spellbooks",
			"purchase_item",
			"currency_earned",
			"user_progress",
			"keys_earned",
			"quests",
			"achievements",
			"clan_interaction",
			"shop_purchase",
			"ktplay",
			"changed_name"
		};

		public void Init()
		{
			GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(Init_Internal);
			GlobalContext.GetSignal<UserLoadedSignal>().AddListener(OnUserLoggedIn);
		}

		private void Init_Internal(User user)
		{
			Amplitude client = Amplitude.Instance;
			client.trackSessionEvents(true);
			client.logging = false;
			client.init("YOUR_AMPLITUDE_API_KEY", user.PlayerId);
			// A device-id failure is logged and swallowed, so event registration and revenue
			// tracking below still run.
			try
			{
				LOGGER.LogInfo("Before Device Id for Amplitude: {0}", client.getDeviceId());
				client.setDeviceId(GlobalContext.GetService<SystemService>().GetDeviceId());
				LOGGER.LogInfo("Device Id for Amplitude: {0}", client.getDeviceId());
			}
			catch (Exception e)
			{
				LOGGER.LogException("Failed to set DeviceId for Amplitude", e);      
			}

			TrackingService trackingService = GlobalContext.GetService<TrackingService>();
			foreach (var eventName in TRACKING_EVENTS)
			{
				trackingService.RegisterTrackingService(eventName, this);
			}

			revenueTracker = new AmplitudeRevenueTrackingService();
			revenueTracker.Init();
		}

		public void Dispose()
		{
			GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(Init_Internal);
		}
		
		public void SendTrackingData(TrackingData trackingData)
		{
			Dictionary<string, object> eventProperties = new Dictionary<string, object>();
			foreach(var kvp in trackingData.Attributes)
			{
				// All three sources share the "game-" prefix. If the same key appears in two of
				// them, Dictionary.Add throws ArgumentException: attribute "Level" and metric
				// "Level" both become "game-Level".
				eventProperties.Add(string.Format("game-{0}", kvp.Key), kvp.Value);
			}
			foreach(var kvp in trackingData.Metrics)
			{
				eventProperties.Add(string.Format("game-{0}", kvp.Key), kvp.Value);
			}
			foreach (var kvp in trackingData.ObjectAttributes)
			{
				eventProperties.Add(string.Format("game-{0}", kvp.Key), kvp.Value);
			}

			Amplitude.Instance.logEvent(trackingData.TrackingName, eventProperties);
		}

		private void OnUserLoggedIn(User user)
		{
		}
	}
}
