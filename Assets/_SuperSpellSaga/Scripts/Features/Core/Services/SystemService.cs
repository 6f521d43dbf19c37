/*
 * Reads Android's secure-settings android_id through Unity's Java bridge when constructed and
 * keeps it as the device id, logging it beside Unity's own device identifier. OverrideDeviceId can
 * replace it later, and GetDeviceId returns whichever value is current.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using UnityEngine;


namespace Assets._SuperSpellSaga.Scripts.Features.Core.Services {
	/// <summary>
	/// Collection of utility services.
	/// </summary>
	public class SystemService : IService {
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SystemService));
		
		private string deviceId;

		public SystemService() {
			// The bridge calls go through the current Unity player activity to reach its content
			// resolver, which the settings lookup needs.
			var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			var contentResolver = activity.Call<AndroidJavaObject>("getContentResolver");

			var secureClass = new AndroidJavaClass("android.provider.Settings$Secure");
			this.deviceId = secureClass.CallStatic<string>("getString", contentResolver, "android_id");
			
			LOGGER.LogDebug("Android Id: {0}", this.deviceId);
			LOGGER.LogDebug("Unity Android Id: {0}", SystemInfo.deviceUniqueIdentifier);
		}

		public void OverrideDeviceId(string id) {
			// Null, empty or unchanged ids are ignored, so nothing is logged for them.
			if (!string.IsNullOrEmpty(id) && id != this.deviceId) {
				this.deviceId = id;
				LOGGER.LogInfo("DeviceId overriden: {0}", id);
			}
		}
		
		public string GetDeviceId() {
			return this.deviceId;
		}
	}
}
