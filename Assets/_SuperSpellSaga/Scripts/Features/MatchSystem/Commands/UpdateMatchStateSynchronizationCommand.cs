/*
 * Records in the match state model whether synchronisation is running. When it starts, the command
 * stamps SyncStartTime with Unity's Time.time.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class UpdateMatchStateSynchronizationCommand : ICommand<ObscuredBool>
    {
        private readonly MatchStateModel matchStateModel;

        public UpdateMatchStateSynchronizationCommand(MatchStateModel matchStateModel)
        {
            this.matchStateModel = matchStateModel;
        }

        public void Execute(ObscuredBool isSynching)
        {
            this.matchStateModel.IsSynching = isSynching;
            // Turning synchronisation off leaves SyncStartTime at its last value.
            if (isSynching)
            {
                this.matchStateModel.SyncStartTime = Time.time;
            }
        }
    }
}
