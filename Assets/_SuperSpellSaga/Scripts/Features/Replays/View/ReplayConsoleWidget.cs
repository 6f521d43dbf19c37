/*
 * Replay playback overlay. On Start it takes the replay from the current ReplayGameMode, then on
 * every MatchTickSignal it refreshes a percentage label and a progress bar from the current tick
 * divided by the replay's end tick. The quit button loads the menu scene. Outside a replay game
 * mode the widget destroys its own GameObject and wires nothing.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.View
{
    public class ReplayConsoleWidget : MonoBehaviour
    {
        [SerializeField] private BaseButton quitButton;
        [SerializeField] private ProgressBar timeProgressbar;
        [SerializeField] private LocalizedTextComponent timerTxt;

        private MatchReplay replay;
        private LocalizedPercentage timerText;

        private void Start()
        {
            var gameMode = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode as ReplayGameMode;
            // The cast gives null for any other game mode, so the widget removes itself before
            // touching replay data.
            if (gameMode == null)
            {
                Destroy(gameObject);
                return;
            }

            replay = gameMode.Replay;

            timerText = new LocalizedPercentage(0);
            timerTxt.SetText(timerText);

            timeProgressbar.SetProgress(0);
            UpdateTimerProgress();

            quitButton.AddListener(OnQuit);
            GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnMatchTick);
        }

        protected void OnDestroy()
        {
            // This pairs with the listener added in Start, so ticks stop reaching a destroyed
            // widget.
            GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnMatchTick);
        }

        private void OnMatchTick()
        {
            UpdateTimerProgress();
        }

        private void UpdateTimerProgress()
        {
            // The float cast avoids integer division, which would show 0 until the last tick; for
            // example, tick 300 of end tick 1200 gives 0.25.
            var progress = (float)GlobalContext.GetModel<IMatchStateModel>().CurrentTick / replay.MatchEndTick;

            timerText.SetPercentage(progress);
            timerTxt.SetText(timerText);
            
            timeProgressbar.SetProgress(progress);
        }

        private void OnQuit()
        {
            // Loads the menu synchronously behind a curtain and activates it at once.
            var loadMenuSceneVo = new LoadSceneVO(Scenes.Menu)
            {
                ShowCurtain = true,
                AsyncLoading = false,
                ActivateImmediately = true
            };

            GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(loadMenuSceneVo);
        }
    }
}
