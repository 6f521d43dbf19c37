/*
 * Logs that a bot is being attached, as a shared info entry in the bot group. It holds no data, so
 * the record is only its event code and a fixed text.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    public class AttachingBotEvent : IMatchLogEvent
    {
        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.AttachBot;

        public EMatchLogGroups Group => EMatchLogGroups.Bot;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        public string CreateLog()
        {
            return "Attaching bot";
        }

        /// <summary>
        /// Nothing is written here, and Deserialize correspondingly reads nothing.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            
        }
        
        public void Deserialize(BinaryReader reader)
        {
            
        }
    }
}
