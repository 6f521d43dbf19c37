/*
 * Simulates game-services login for editor runs, driven by fields set in the inspector. The first
 * LoginToGameServices call creates a shared promise and schedules OnAuthenticationDone through
 * TimerService; when that fires, isLoggedIn is set and the promise resolves. Later calls return
 * the same promise until ResetLoginPromise clears it. When isSupported is false, login and
 * achievement loading reject, while achievement updates and the dialog do nothing. Logout always
 * rejects.
 */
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
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Native
{
    public class EditorGameServices : MonoBehaviour, IGameServices
    {

        [SerializeField]
        private float authenticationDuration = 3f;

        [SerializeField]
        private bool isSupported = true;


        [SerializeField]
        private string userId;

        [SerializeField]
        private string userName = "DummyNativeUser";

        [SerializeField]
        private bool isLoggedIn;

        public string UserId => userId;
        public string UserName => userName;
        public bool IsLoggedIn => isLoggedIn;
        private RSG.Promise gameServiceLoginPromise;

        public IPromise LoginToGameServices(bool forced = false)
        {
            if (!isSupported)
                return Promise.Rejected(new Exception("Editor not supported"));

            // Repeat calls share one promise, so a second call during the delay starts no second
            // timer.
            if (gameServiceLoginPromise != null)
                return gameServiceLoginPromise;

            gameServiceLoginPromise = new Promise();
            LOGGER.LogInfo("Login into GameServices");

            GlobalContext.GetService<TimerService>().AddTimer(OnAuthenticationDone, authenticationDuration);
            return gameServiceLoginPromise;
        }

        public IPromise LogoutOfGameServices()
        {
            return Promise.Rejected(new Exception("Editor not supported"));
        }

        public void ResetLoginPromise()
        {
            // If this runs before the timer fires, OnAuthenticationDone finds no promise and
            // returns, and isLoggedIn stays unchanged.
            gameServiceLoginPromise = null;
        }

        public IPromise LoadAchievements()
        {
            if (!isSupported)
                return Promise.Rejected(new Exception("Editor not supported"));

            return Promise.Resolved();
        }

        public void UpdateAchievment(string achievementId, double percentageCompleted)
        {
            if (!isSupported)
                return;

            LOGGER.LogInfo("Updating achievement {0}: {1}", achievementId, percentageCompleted);
        }

        public void ShowNativeAchievementDialog(Action<bool> closeCallback, bool forceLogin = false)
        {
            if (!isSupported)
                return;

            var dialogContext = new PopUpDialogContext();

            dialogContext.HeaderText = new FixedLocalizedText("Native achievements");
            dialogContext.MessageText = new FixedLocalizedText("Dummy dialog for native achievements");
            // The Ok button has no action attached, and closeCallback is not used by this dialog.
            dialogContext.AddButton(DefaultPopUpButtonLabels.Ok, null);

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(dialogContext);
        }

        private void OnAuthenticationDone()
        {
            LOGGER.LogInfo("OnLoggedInIntoGameServices");

            // Skips a cleared or already settled promise, so Resolve is never called twice on one
            // promise.
            if (gameServiceLoginPromise == null || gameServiceLoginPromise.CurState != PromiseState.Pending)
                return;

            isLoggedIn = true;
            gameServiceLoginPromise.Resolve();
        }

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(EditorGameServices));
    }
}
