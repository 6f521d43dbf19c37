/*
 * Runs, in the order the model returns them, each action the turn phase model lists for the given
 * turn phase.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class ExecuteTurnPhaseCommand : ICommand<ETurnPhases>
    {
        private readonly TurnPhaseModel model;

        public ExecuteTurnPhaseCommand(TurnPhaseModel model)
        {
            this.model = model;
        }

        public void Execute(ETurnPhases phase)
        {
            // The actions run one after another on the calling thread; if one throws, the rest of
            // that phase's actions do not run.
            foreach (var action in model.GetActionsOfPhase(phase))
            {
                action();
            }
        }
    }
}
