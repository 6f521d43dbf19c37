/*
 * Entry point for the in-game support tool. After the user profile loads, it waits one minute. It
 * then builds a ZendeskImpl, sets its language, starts a RequestUpdateController polling every
 * five minutes, and subscribes to language changes. Opening the request list or the help center
 * runs that initialization early. Until initialization, update requests are ignored and the count
 * reads 0.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Support.Helpers;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Support
{
    public class SupportService : IService, IDisposable
    {

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SupportService));
        private static readonly TimeSpan initializeDelay = TimeSpan.FromMinutes(1.0D);
        private static readonly TimeSpan updateInterval = TimeSpan.FromMinutes(5.0D);

        private ISupportToolImpl impl;
        private RequestUpdateController updateController;
        /// <summary>
        /// Set at the start of Initialize and never reset; impl and updateController are assigned
        /// right after, so both are usable whenever this is true.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Pending delayed initialization; cleared to null by Initialize.
        /// </summary>
        private TimerHandle initializeHandle;

        public SupportService()
        {
            // AddListenerOnce plus the explicit removal in OnProfileLoaded means only the first
            // loaded user schedules initialization.
            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(OnProfileLoaded);
        }

        public void Dispose()
        {
            GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(OnProfileLoaded);
            GlobalContext.GetSignal<LanguageChangedSignal>().RemoveListener(OnLanguageChanged);

            // Null-conditional because the controller exists only after Initialize; the language
            // listener removal above runs whether or not it was ever added.
            updateController?.Dispose();
        }

        public void ShowRequestList()
        {
            Initialize();

            impl.ShowRequestList();
        }

        public void ShowHelpCenter()
        {
            Initialize();

            impl.ShowHelpCenter();
        }

        /// <summary>
        /// Forces a refreshing poll; silently ignored before initialization.
        /// </summary>
        public void UpdateRequestUpdates()
        {
            if (!isInitialized)
            {
                return;
            }

            updateController.Update(true);
        }

        public int GetUpdateCount()
        {
            if (!isInitialized)
            {
                return 0;
            }

            return updateController.UpdateCount;
        }

        private void Initialize()
        {
            // Whichever comes first, the one-minute timer or a Show call, removes the pending
            // timer so initialization is not triggered a second time; the isInitialized check then
            // makes every later call a no-op.
            if (initializeHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(initializeHandle);
                initializeHandle = null;
            }

            if (isInitialized)
            {
                return;
            }

            isInitialized = true;

            impl = new ZendeskImpl(BuildConfig());

            var currentLanguage = GlobalContext.GetService<LocalizationService>().GetCurrentLanguage();
            impl.SetLanguage(currentLanguage.ZendeskLocaCode);

            // The controller is created before impl.Initialize, so its first Update(true) runs
            // only after the SDK has been set up with the player tag.
            updateController = new RequestUpdateController(impl.GetUpdateProvider(), updateInterval);

            var user = GlobalContext.GetModel<IGameState>().User;
            impl.Initialize(user.PlayerTag);
            updateController.Update(true);

            // Subscribed only here, so OnLanguageChanged always finds impl set.
            GlobalContext.GetSignal<LanguageChangedSignal>().AddListener(OnLanguageChanged);

            LOGGER.LogInfo("Initialized support service.");
        }

        private ZendeskConfig BuildConfig()
        {
            return new ZendeskConfig
            {
                Url = "https://helpdesk.example",
                AppId = "YOUR_ZENDESK_APP_ID",
                ClientId = "YOUR_ZENDESK_CLIENT_ID",
            };
        }

        private void OnProfileLoaded(Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs.User user)
        {
            GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(OnProfileLoaded);

            // Due to unknown reasons we have to delay the initialization of the Zendesk SDK.
            initializeHandle = GlobalContext.GetService<TimerService>().AddTimer(Initialize,
                (float)initializeDelay.TotalSeconds);
        }

        private void OnLanguageChanged()
        {
            var currentLanguage = GlobalContext.GetService<LocalizationService>().GetCurrentLanguage();
            impl.SetLanguage(currentLanguage.ZendeskLocaCode);
        }

    }

}
