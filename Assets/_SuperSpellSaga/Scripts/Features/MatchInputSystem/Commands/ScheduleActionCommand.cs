/*
 * Adds an action straight to the action model's scheduled list and logs a schedule event. If the
 * action's execution turn has already been reached, only a failure event is logged.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class ScheduleActionCommand : ICommand<IAction>
    {
        private readonly MatchActionModel model;

        public ScheduleActionCommand(MatchActionModel model)
        {
            this.model = model;
        }

        public void Execute(IAction action)
        {
            var currentTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;
            // Execution must be strictly later than the current turn: with the current turn at 5,
            // an action for turn 5 fails and one for turn 6 is scheduled.
            if (action.ExecutionTurn <= currentTurn)
            {
                GlobalContext.GetService<MatchLogger>().Log(
                    new ScheduleActionFailedEvent(action.ActionType, action.ExecutionTurn, currentTurn),
                    action.Owner);
                return;
            }

            model.ScheduledActions.Add(action);
            GlobalContext.GetService<MatchLogger>()
                .Log(new ScheduleActionEvent(action.ActionType, action.ActionChainId, action.ExecutionTurn),
                    action.Owner);
        }
    }
}
