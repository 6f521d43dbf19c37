/*
 * Marks grid input as running by setting IsInputRunning on the player input model; the finished
 * command clears the same flag again.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class PlayerGridInputStartedCommand : ICommand
    {
        private readonly MatchPlayerInputModel model;

        public PlayerGridInputStartedCommand(MatchPlayerInputModel model)
        {
            this.model = model;
        }

        public void Execute()
        {
            model.IsInputRunning = true;
        }
    }
}
