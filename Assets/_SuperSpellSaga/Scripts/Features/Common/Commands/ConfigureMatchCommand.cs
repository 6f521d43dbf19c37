/*
 * Records the chosen game mode and the list of match participants on the shared match
 * configuration model, so that later code can read the match setup from that model.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Commands{
    public class ConfigureMatchCommand: ICommand<IGameMode, List<IMatchParticipant>> {
        
        private readonly MatchConfigurationModel model;

        public ConfigureMatchCommand(MatchConfigurationModel model) {
            this.model = model;
        }
        
        /// <summary>
        /// Both values are written in one call, so the model never gets a new game mode without the
        /// participant list passed with it.
        /// </summary>
        public void Execute (IGameMode gameMode, List<IMatchParticipant> matchParticipants) {
            model.GameMode = gameMode;
            model.MatchParticipants = matchParticipants;
        }
        
    }
}
