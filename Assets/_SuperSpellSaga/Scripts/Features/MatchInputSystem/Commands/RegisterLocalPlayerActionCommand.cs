/*
 * Accepts an action only when its owner is the local player and its execution turn is not before
 * the next lockstep turn. If such an action visualizes successfully, it goes into the pending
 * list, a signal announces it and a schedule event is logged. If visualization fails, only a
 * failure event is logged, along with the current turn. Accepted actions that finish an action
 * chain advance the owner's chain id in either case.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class RegisterLocalPlayerActionCommand : ICommand<IAction>
    {
        private readonly MatchActionModel model;

        public RegisterLocalPlayerActionCommand(MatchActionModel model)
        {
            this.model = model;
        }

        public void Execute(IAction action)
        {
            var actionService = GlobalContext.GetService<MatchTurnService>();
            var nextLockStepTurn = actionService.GetNextLockStepTurn();
            if (!action.Owner.IsLocalPlayer)
            {
                Debug.LogWarning($"Tried to register local player action by player '{action.Owner}'");
                return;
            }

            // Example: with the next lockstep turn at 12, an action for turn 11 is rejected while
            // one for turn 12 is accepted.
            if (action.ExecutionTurn < nextLockStepTurn)
            {
                /* This is crucial because in CommunicateActionsCommand, we assume that all actions that contain the
                 * current value of CurrentTurn field in the MatchStateModel in time to get executed next game step.
                 * Otherwise we have wrong assumptions like: previous execution step as start and current turn as end.
                 */
                Debug.LogWarning($"Execution turn '{action.ExecutionTurn}' of action '{action}' is not far enough " +
                                 $"in the future");
                return;
            }

            // Visualize gates what follows: only a true result puts the action in the pending
            // list, where a later scheduling step can pick it up.
            if (action.Visualize())
            {
                model.PendingActions.Add(action);
                GlobalContext.GetSignal<LocalPlayerActionRegisteredSignal>().Dispatch(action);
                GlobalContext.GetService<MatchLogger>()
                    .Log(new ScheduleActionEvent(action.ActionType, action.ActionChainId, action.ExecutionTurn),
                        action.Owner);
            }
            else
            {
                var currentTurn = (int) GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;
                GlobalContext.GetService<MatchLogger>()
                    .Log(new ScheduleActionFailedEvent(action.ActionType, action.ExecutionTurn, currentTurn),
                        action.Owner);
            }

            // The early returns above skip this step, but a failed visualization does not, so the
            // chain id still advances.
            if (action.FinishesActionChain)
            {
                model.IncrementActionChainId(action.Owner);
            }
        }
    }
}
