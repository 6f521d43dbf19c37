/*
 * Stores whether match time-out is enabled on the match state model; it dispatches no signal, so
 * code that depends on TimeOutEnabled must read it from the model.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class SetMatchTimeOutEnabledCommand : ICommand<bool>
    {
        private readonly MatchStateModel model;

        public SetMatchTimeOutEnabledCommand(MatchStateModel model)
        {
            this.model = model;
        }

        public void Execute(bool timeOutEnabled)
        {
            model.TimeOutEnabled = timeOutEnabled;
        }
    }
}
