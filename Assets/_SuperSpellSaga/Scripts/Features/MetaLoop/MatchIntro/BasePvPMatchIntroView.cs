/*
 * Match intro for two-player matches: it fills the player and opponent panels from the player
 * service and layers sound over the intro and outro. The intro plays a one-shot clip and, after a
 * one-second timer, starts a looping middle clip. The handle of that clip is kept so the outro can
 * fade it out and OnDestroy can stop it. If either player is missing during Setup, the error is
 * logged, the network connection is dropped, and an error popup offers a way back to the menu.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Game.Match.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro
{
    public class BasePvPMatchIntroView : MatchIntroView
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(BasePvPMatchIntroView));

        [SerializeField]
        private MatchIntroPlayerView playerView;
        [SerializeField]
        private MatchIntroPlayerView opponentView;
        [SerializeField]
        private AAudioProvider introAudioProvider;
        [SerializeField]
        private AAudioProvider outroAudioProvider;
        [SerializeField]
        private AAudioProvider middleAudioProvider;

        /// <summary>
        /// Handle of the looping middle clip; set only inside the timer callback, so it is null
        /// until one second after the intro starts.
        /// </summary>
        private AudioPlayerHandle middleHandle;
        /// <summary>
        /// Pending timer that starts the middle clip; kept so OnDestroy can remove it.
        /// </summary>
        private TimerHandle middleHandleTimer;

        public override void Setup()
        {
            base.Setup();

            var player = GlobalContext.GetService<PlayerService>().GetLocalPlayer();
            if (player == null)
            {
                const string USE_CASE_NAME = "BasePvPMatchIntroView::Setup -> player == null";
                LOGGER.LogException(USE_CASE_NAME, new NullReferenceException(USE_CASE_NAME));
                // Setup returns right after this, so neither player panel is filled.
                OnSetupError();
                return;
            }

            var opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
            if (opponent == null)
            {
                const string USE_CASE_NAME = "BasePvPMatchIntroView::Setup -> opponent == null";
                LOGGER.LogException(USE_CASE_NAME, new NullReferenceException(USE_CASE_NAME));
                OnSetupError();
                return;
            }

            playerView.SetPlayer(player.PlayerProfile);
            opponentView.SetPlayer(opponent.PlayerProfile);
        }

        protected override void OnOutroStart()
        {
            var audioPlayerService = GlobalContext.GetService<AudioPlayerService>();
            // Fades the middle loop to volume 0 over 0.75 seconds; middleHandle can still be null
            // here if the timer has not fired yet.
            audioPlayerService.SweepAudioVolume(middleHandle, 0f, 0.75f, true);
            // Without an outro clip this returns before base.OnOutroStart, so the base hook is
            // skipped in that case.
            if (outroAudioProvider == null)
            {
                return;
            }

            audioPlayerService.PlaySound(outroAudioProvider.GetAudioClip());
            base.OnOutroStart();
        }

        protected override void OnIntroStart()
        {
            base.OnIntroStart();
            // Without an intro clip, no middle loop is scheduled either.
            if (introAudioProvider == null)
            {
                return;
            }

            GlobalContext.GetService<AudioPlayerService>().PlaySound(introAudioProvider.GetAudioClip());
            // The middle clip starts one second later and loops; its handle is captured only when
            // the timer fires.
            middleHandleTimer = GlobalContext.GetService<TimerService>().AddTimer(
                () => middleHandle = GlobalContext.GetService<AudioPlayerService>().PlaySound(middleAudioProvider.GetAudioClip(), true),
                1f);
        }

        /// <summary>
        /// Removes the pending timer and stops the middle loop if the view is destroyed while they
        /// are still live.
        /// </summary>
        protected void OnDestroy()
        {
            if (middleHandleTimer != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(middleHandleTimer);
            }
            if (middleHandle != null)
            {
                GlobalContext.GetService<AudioPlayerService>().StopSound(middleHandle);
            }
        }

        protected override void OnOutroFinished()
        {
            // Dropping the handle here means OnDestroy, which runs after the loading controller
            // destroys this view at outro end, does not stop the already faded loop.
            middleHandle = null;
            base.OnOutroFinished();
        }

        private void OnSetupError()
        {
            // Disconnects at once and again when the popup is confirmed; confirming also stops the
            // match and all sound, then loads the menu scene behind a curtain.
            PhotonNetwork.Disconnect();

            PopUpDialogButtonVO okPopUpDialog = new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, () =>
            {
                PhotonNetwork.Disconnect();
                GlobalContext.GetSignal<StopMatchSignal>().Dispatch();
                GlobalContext.GetSignal<StopAllSoundSignal>().Dispatch();
                GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(new LoadSceneVO(Scenes.Menu) { ShowCurtain = true });
            });

            GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.NoMatchServerConnection, okPopUpDialog);
        }
    }
}
