/*
 * Stores the current match identifier on the match configuration model and logs the value being
 * set.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using GameUtilities.Communication.Commands.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Commands{
    public class SetMatchIdCommand: ICommand<string> {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger (typeof (SetMatchIdCommand));
        
        private readonly MatchConfigurationModel model;

        public SetMatchIdCommand(MatchConfigurationModel model) {
            this.model = model;
        }
        
        /// <summary>
        /// The identifier is logged before it is assigned, so the log shows each value that was
        /// set, including null or empty ones.
        /// </summary>
        public void Execute (string matchId) {
            LOGGER.LogInfo ("Setting matchId = {0}", matchId);
            model.MatchId = matchId;
        }
        
    }
}
