using System;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.GameLoading.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals;
using Assets._SuperSpellSaga.Scripts.KTplay.Services;
using Assets._SuperSpellSaga.Scripts.Network;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Network.Connection;
using Galbezo.Scripts.Logger;
using UnityEngine.SceneManagement;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Commands{
    /// <summary>
    /// Restarts the game by going back to the loading screen, either when asked directly or after
    /// the app returns from the background. A direct reload first waits for the backend to have no
    /// open requests, showing an activity indicator meanwhile. Then it stops all sound, loads the
    /// loading screen scene and resets the menu dialog snapshot. A return from background triggers
    /// a reload only when the time away reaches a limit chosen by the active scene.
    /// </summary>
    public class ReloadGameCommand: ICommand, ICommand<TimeSpan>{
        /// <summary>
        /// Limit in seconds, compared against the total seconds spent in the background while
        /// outside the game scene.
        /// </summary>
        public const float MENU_MAX_BACKGROUND_TIME = 600f;
        public const float INMATCH_MAX_BACKGROUND_TIME = 10f;

        private static IGalbezoLogger LOGGER = LogManager.GetLogger (typeof (ReloadGameCommand));
        
        private readonly GameLoadModel model;

        public ReloadGameCommand(GameLoadModel model) {
            this.model = model;
        }
        
        public void Execute () {
            // IsReloading stays true until ReloadGame runs, so calls made while waiting for
            // requests are logged and ignored.
            if (model.IsReloading) {
                LOGGER.LogWarning ("Is already reloading");
                return;
            }
            
            model.IsReloading = true;
            model.GameReloadCounter++;
            LOGGER.LogInfo ("Waiting for all requests to finish!");
            CloseKTPlayWindow ();
            GlobalContext.GetService<ActivityIndicatorService> ().StartIndicator (this);
            // ReloadGame runs only once the backend reports no open requests, so the scene switch
            // does not cut off responses in flight.
            GlobalContext.GetService<IBackendConnetion> ().WhenNoOpenRequests ().Then (ReloadGame);
        }

        private void ReloadGame() {
            LOGGER.LogInfo ("Reloading game!");
            model.IsReloading = false;
            // The indicator is stopped with the same owner object that started it in Execute.
            GlobalContext.GetService<ActivityIndicatorService> ().StopIndicator (this);
            GlobalContext.GetSignal<StopAllSoundSignal>().Dispatch();
            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(new LoadSceneVO(Scenes.LoadingScreen));
            GlobalContext.GetModel<IRuntimeStateModel>().GetRuntimeState<MenuRuntimeState>().DialogSnapshot.Reset();
        }

        public void Execute (TimeSpan backgroundTime) {
            OnReturnFromBackground (backgroundTime);
        }
        
        private void OnReturnFromBackground(TimeSpan backgroundTime) {
            // The game scene uses the current game mode's MaxInactiveTime as its limit; every
            // other scene uses the 600-second menu limit.
            bool isInGame = string.Equals(Scenes.Game.SceneName, SceneManager.GetActiveScene().name);
            var maxBackgroundTime = MENU_MAX_BACKGROUND_TIME;
            if (isInGame) {
                maxBackgroundTime = GlobalContext.GetModel<IMatchConfigurationModel> ().GameMode.MaxInactiveTime;
            }
            
            // For example, 700 seconds away in the menu reaches 600 and reloads, while 300 seconds
            // does nothing.
            if (backgroundTime.TotalSeconds >= maxBackgroundTime) {
                // Photon is disconnected before the reload, and only if it is still connected.
                if (PhotonNetwork.connected) {
                    LOGGER.LogInfo ("Disconnecting Photon!");
                    PhotonNetwork.Disconnect ();
                }
                Execute();
            }
        }
        
        private void CloseKTPlayWindow () {
            GlobalContext.GetService<KTplayService> ().Hide ();
        }
        
    }
}
