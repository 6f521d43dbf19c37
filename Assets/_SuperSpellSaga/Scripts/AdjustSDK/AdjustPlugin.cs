/*
 * Starts the Adjust SDK and, after the user loads, gathers device identifiers and reports them to
 * the backend. Init starts Adjust at once in production, with error-level logging routed to this
 * class's logger. It then waits for the first UserLoadedSignal. Init_Internal reads the Adjust id
 * and the device id and requests the Google advertising id asynchronously. It also creates the
 * AdjustTrackingService that wires up all Adjust event forwarding. The backend update runs only
 * from the advertising-id callback.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Services.api;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using com.adjust.sdk;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.AdjustSDK
{
    public class AdjustPlugin: IService, IDisposable
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AdjustPlugin));
        
        private const string APP_TOKEN = "YOUR_ADJUST_APP_TOKEN";

        private AdjustTrackingService adjustTrackingService;

        /// <summary>
        /// Identifiers passed to UpdateDeviceInfoBackendRequest. Init_Internal sets adid and
        /// androidId, and the advertising-id callback sets gps_adid.
        /// </summary>
        private string adid;
        private string idfa;
        private string idfv;
        private string gps_adid;
        private string androidId;

        public AdjustPlugin Init()
        {
            AdjustConfig adjustConfig = new AdjustConfig(APP_TOKEN, AdjustEnvironment.Production);
            adjustConfig.setLogLevel(AdjustLogLevel.Error);
            adjustConfig.setLogDelegate(LOGGER.LogError);
            Adjust.start(adjustConfig);
            // AddListenerOnce means Init_Internal runs for the first loaded user only, so the
            // tracking service and its registrations are built once.
            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce((user) =>
            {
                Init_Internal();
            });
            return this;
        }

        public string GetAndroidAdvertisingId()
        {
            // Null until the advertising-id callback has run.
            return gps_adid;
        }

        private void Init_Internal()
        {
            adid =  Adjust.getAdid();
            androidId = SystemInfo.deviceUniqueIdentifier;
            // adid and androidId are assigned before this asynchronous request, so
            // UpdateDeviceInfo in the callback can send them with the advertising id.
            Adjust.getGoogleAdId(result =>
            {
                gps_adid = result;
                UpdateDeviceInfo();
            });
            // Constructing it registers every Adjust forwarder with TrackingService, so no Adjust
            // events are forwarded until the first user has loaded.
            adjustTrackingService = new AdjustTrackingService();
        }

        private void UpdateDeviceInfo()
        {
            UpdateDeviceInfoBackendRequest.SendRequest(adid, androidId, gps_adid, idfa, idfv, false);
        }

        public void Dispose()
        {
        }

    }
}
