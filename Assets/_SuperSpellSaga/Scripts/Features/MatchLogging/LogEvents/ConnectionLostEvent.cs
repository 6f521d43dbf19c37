/*
 * Logs a lost connection as a warning in the connection group, with IsShared false, unlike the
 * spell and bot events. It carries no payload, so both serialization methods are empty and the log
 * text is fixed.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    public class ConnectionLostEvent : IMatchLogEvent
    {
        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.ConnectionLost;

        public EMatchLogGroups Group => EMatchLogGroups.Connection;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Warning;

        public bool IsShared => false;

        public string CreateLog()
        {
            return "Connection lost!";
        }

        public void Serialize(BinaryWriter writer)
        {
            
        }
        
        public void Deserialize(BinaryReader reader)
        {
            
        }
    }
}
