/*
 * Marks the start of a turn by recording the current game time on the match state model, then
 * notifies listeners with TurnUpdatedSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class StartTurnCommand : ICommand
    {
        private readonly MatchStateModel model;

        public StartTurnCommand(MatchStateModel model)
        {
            this.model = model;
        }

        public void Execute()
        {
            // Time.time is seconds since the game started, scaled by Time.timeScale.
            model.TurnTimeStamp = Time.time;

            GlobalContext.GetSignal<TurnUpdatedSignal>().Dispatch();

            // When the match state model reports a synchronization in progress, false is
            // dispatched on UpdateMatchStateSynchronizationSignal after the turn signal has gone
            // out.
            if (GlobalContext.GetModel<IMatchStateModel>().IsSynching)
            {
                GlobalContext.GetSignal<UpdateMatchStateSynchronizationSignal>().Dispatch(false);
            }
        }
    }
}
