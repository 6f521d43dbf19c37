/*
 * Dialog that, once opened, schedules a return to the Menu scene after ReloadDelay through
 * TimerService and keeps the screen from sleeping in the meantime. ReloadScene dispatches a
 * LoadSceneSignal with the curtain shown. The stop button restores the system sleep setting and
 * asks the dialog to close, and closing removes the pending timer so the reload no longer fires.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneReload
{
    public class SceneReloadDialog : ADialog
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SceneReloadDialog));
        public float ReloadDelay;

        public Button StopButton;
        /// <summary>
        /// Kept so OnClose can cancel the timer; set to null after removal, so a second close does
        /// not try to remove it again.
        /// </summary>
        private TimerHandle timerHandle;

        protected override void InitializeView()
        {
            base.InitializeView();
            StopButton.onClick.AddListener(StopReload);
        }

        private void StopReload()
        {
            LOGGER.LogInfo("Reloading stoppped!");
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            RequestClose();
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            timerHandle = GlobalContext.GetService<TimerService>().AddTimer(ReloadScene, ReloadDelay);
        }

        private void ReloadScene()
        {
            LOGGER.LogInfo("Reload scene!");
            var loadVo = new LoadSceneVO(Scenes.Menu);
            loadVo.ShowCurtain = true;
            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(loadVo);
        }

        protected override void OnClose()
        {
            base.OnClose();
            if (timerHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(timerHandle);
                timerHandle = null;
            }
        }
    }
}
