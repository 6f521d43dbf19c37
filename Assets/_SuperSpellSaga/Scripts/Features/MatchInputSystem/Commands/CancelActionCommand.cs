/*
 * Cancels a queued action by removing it from the action model's pending list, or failing that
 * from its scheduled list, then calling Cancel on it and logging the current turn.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class CancelActionCommand : ICommand<IAction>
    {
        private readonly MatchActionModel model;

        public CancelActionCommand(MatchActionModel model)
        {
            this.model = model;
        }

        public void Execute(IAction actionVo)
        {
            var turn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;
            // Pending is checked first and returns early, so an action is cancelled at most once;
            // an action in neither list is left untouched, with no Cancel call and no log.
            if (model.PendingActions.Remove(actionVo))
            {
                actionVo.Cancel();
                Debug.Log(
                    $"[Turn {turn}] Canceled action '{actionVo}' (Execution turn {actionVo.ExecutionTurn}) " +
                    $"before it was communicated!");
                return;
            }

            if (model.ScheduledActions.Remove(actionVo))
            {
                actionVo.Cancel();
                Debug.Log(
                    $"[Turn {turn}] Canceled action '{actionVo}' (Execution turn {actionVo.ExecutionTurn})!");
            }
        }
    }
}
