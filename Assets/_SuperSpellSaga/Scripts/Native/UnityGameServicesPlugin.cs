using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Native
{
    /// <summary>
    /// The platform's game services (Google Play Games / Game Center), as the device signs in its
    /// person (DevicePerson: one id and name on this machine). Nobody is signed in at the start,
    /// and a login that is not forced rejects until the player asks for one (forced, the options'
    /// sign-in); from then on a login resolves after a moment, one promise shared until
    /// ResetLoginPromise, until LogoutOfGameServices signs out. Achievements and the native
    /// achievement dialog behave as EditorGameServices'.
    /// </summary>
    public class UnityGameServicesPlugin : IGameServices
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UnityGameServicesPlugin));

        private const float AuthenticationDuration = 1f;

        private bool signInAsked;

        private Promise gameServiceLoginPromise;

        public bool IsLoggedIn { get; private set; }

        public string UserId => IsLoggedIn ? DevicePerson.Id : null;

        public string UserName => IsLoggedIn ? DevicePerson.Name : null;

        public void Init()
        {
            LOGGER.LogInfo("Game services: the device's person signs in when the player asks.");
        }

        public IPromise LoginToGameServices(bool forced = false)
        {
            if (!forced && !signInAsked)
                return Promise.Rejected(new Exception("Not signed in to the game services."));

            signInAsked = true;
            if (gameServiceLoginPromise != null)
                return gameServiceLoginPromise;

            gameServiceLoginPromise = new Promise();
            LOGGER.LogInfo("Login into GameServices");
            GlobalContext.GetService<TimerService>().AddTimer(OnAuthenticationDone, AuthenticationDuration);
            return gameServiceLoginPromise;
        }

        public IPromise LogoutOfGameServices()
        {
            signInAsked = false;
            IsLoggedIn = false;
            gameServiceLoginPromise = null;
            return Promise.Resolved();
        }

        public void ResetLoginPromise()
        {
            gameServiceLoginPromise = null;
        }

        public void UpdateAchievment(string achievementId, double percentageCompleted)
        {
            LOGGER.LogInfo("Updating achievement {0}: {1}", achievementId, percentageCompleted);
        }

        public void ShowNativeAchievementDialog(Action<bool> closeCallback, bool forceLogin = false)
        {
            var dialogContext = new PopUpDialogContext();

            dialogContext.HeaderText = new FixedLocalizedText("Native achievements");
            dialogContext.MessageText = new FixedLocalizedText("Dummy dialog for native achievements");
            dialogContext.AddButton(DefaultPopUpButtonLabels.Ok, null);

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(dialogContext);
        }

        private void OnAuthenticationDone()
        {
            LOGGER.LogInfo("OnLoggedInIntoGameServices");

            // A timer after ResetLoginPromise, a sign-out or a settled promise changes nothing.
            if (gameServiceLoginPromise == null || gameServiceLoginPromise.CurState != PromiseState.Pending)
                return;

            IsLoggedIn = true;
            gameServiceLoginPromise.Resolve();
        }
    }
}
