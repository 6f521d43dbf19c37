/*
 * Moves every pending action to the end of the scheduled list, keeping their order, and empties
 * the pending list.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class SchedulePendingActionsCommand : ICommand
    {
        private readonly MatchActionModel model;

        public SchedulePendingActionsCommand(MatchActionModel model)
        {
            this.model = model;
        }

        public void Execute()
        {
            // The copy must happen before Clear; reversing the two would drop the pending actions.
            model.ScheduledActions.AddRange(model.PendingActions);
            model.PendingActions.Clear();
        }
    }
}
