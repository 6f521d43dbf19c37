/*
 * Stands in for IGameServices when no platform backend exists. It reports a logged-out user with
 * null id and name, rejects login and achievement loading, resolves logout, and ignores
 * achievement updates and dialog requests. Init hooks the first UserUpdatedSignal to a login
 * attempt, which here always yields a rejected promise. ResetLoginPromise throws.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Native
{
  public class NativeService : IGameServices
  {
        public bool IsLoggedIn => false;
        public string UserId => null;
        public string UserName => null;
        public void Init()
        {
            // AddListenerOnce means only the first user update triggers a login; the returned
            // promise is discarded, so its rejection is not handled here.
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListenerOnce((playerProfile) =>
            {
                LoginToGameServices();
            });
        }

        public void ShowRateMyApp()
        {
            LOGGER.LogWarning("ShowRateMyApp not implemented!");
        }

        public IPromise LoginToGameServices(bool forced = false)
        {
            return Promise.Rejected(new NotImplementedException("GameServices not implemented"));
        }

        public IPromise LogoutOfGameServices()
        {
            return Promise.Resolved();
        }

        public void ResetLoginPromise()
        {
            throw new NotImplementedException("Not implemented");
        }

        void OnLoggedInIntoGameServices(bool success, string error)
        {
            LOGGER.LogInfo("OnLoggedInIntoGameServices Success: {0}", success);
        }

        public IPromise LoadAchievements()
        {
            return Promise.Rejected(new Exception("No GameServices Activated!"));
        }

        public void UpdateAchievment(string achievementId, double percentageCompleted)
        {
        }

        public void ShowNativeAchievementDialog(Action<bool> closeCallback, bool forceLogin = false)
        {

        }

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(NativeService));
    }
}
