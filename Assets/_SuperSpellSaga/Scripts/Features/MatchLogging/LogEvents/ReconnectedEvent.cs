/*
 * Connection info event for a successful reconnect, with fixed text and no fields.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Carries no payload; not shared, like the other connection events.
    /// </summary>
    public class ReconnectedEvent : IMatchLogEvent
    {
        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.Reconnected;

        public EMatchLogGroups Group => EMatchLogGroups.Connection;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        /// <summary>
        /// This is false, while the grid, input and error events in this set return true.
        /// </summary>
        public bool IsShared => false;

        public string CreateLog()
        {
            return "Reconnected";
        }

        /// <summary>
        /// No payload; any field added must appear in both methods in the same order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
        }

        public void Deserialize(BinaryReader reader)
        {
        }
    }
}
