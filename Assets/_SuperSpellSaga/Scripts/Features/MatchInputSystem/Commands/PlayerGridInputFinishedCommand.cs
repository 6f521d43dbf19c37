/*
 * Marks grid input as stopped by clearing IsInputRunning on the player input model; the started
 * command sets the same flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class PlayerGridInputFinishedCommand : ICommand
    {
        private readonly MatchPlayerInputModel model;

        public PlayerGridInputFinishedCommand(MatchPlayerInputModel model)
        {
            this.model = model;
        }

        public void Execute()
        {
            model.IsInputRunning = false;
        }
    }
}
