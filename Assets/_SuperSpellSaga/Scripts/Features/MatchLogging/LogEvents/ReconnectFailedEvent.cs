/*
 * Connection warning for a failed reconnect, with fixed text and no fields.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Carries no payload; not shared, like the other connection events.
    /// </summary>
    public class ReconnectFailedEvent : IMatchLogEvent
    {
        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.FailedToReconnect;

        public EMatchLogGroups Group => EMatchLogGroups.Connection;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Warning;

        /// <summary>
        /// This is false, while the grid, input and error events in this set return true.
        /// </summary>
        public bool IsShared => false;

        public string CreateLog()
        {
            return "Failed to reconnect!";
        }

        /// <summary>
        /// No payload; a field added later must be written and read in the same order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
        }

        public void Deserialize(BinaryReader reader)
        {
        }
    }
}
