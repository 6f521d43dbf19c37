/*
 * Adds or removes a caller's anchor object on the pause model, but only when the configured game
 * mode is pauseable. Several callers can each hold their own anchor. MatchPausedSignal is
 * dispatched only when the model's IsPaused value differs before and after the change.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class RequestMatchPauseCommand : ICommand<ObscuredBool, object>
    {
        private readonly MatchPauseModel model;

        public RequestMatchPauseCommand(MatchPauseModel pauseModel)
        {
            model = pauseModel;
        }

        public void Execute(ObscuredBool shouldBePaused, object anchor)
        {
            if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.IsMatchPauseable)
            {
                // IsPaused is read before the anchor change so that a request which leaves it
                // unchanged dispatches nothing, such as a second pause while already paused.
                var wasPaused = model.IsPaused;

                if (shouldBePaused)
                {
                    model.PauseAnchors.Add(anchor);
                }
                else
                {
                    model.PauseAnchors.Remove(anchor);
                }

                var isPausedNewValue = model.IsPaused;
                if (isPausedNewValue != wasPaused)
                {
                    GlobalContext.GetSignal<MatchPausedSignal>().Dispatch(isPausedNewValue);
                }
            }
            else
            {
                // Non-pauseable modes only log, and neither the anchors nor the signal are
                // touched.
                Debug.Log($"[RequestMatchPauseCommand] Game mode '{GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.Name}' is not pauseable!");
            }
        }
    }
}
