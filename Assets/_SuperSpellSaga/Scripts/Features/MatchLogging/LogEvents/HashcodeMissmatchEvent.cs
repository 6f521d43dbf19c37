/*
 * Error log for a hash code mismatch, with a fixed text and no fields.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Carries no payload; the record is only its event code.
    /// </summary>
    public class HashcodeMissmatchEvent : IMatchLogEvent
    {
        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.HashcodeMismatch;

        public EMatchLogGroups Group => EMatchLogGroups.Error;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Error;

        public bool IsShared => true;

        public string CreateLog()
        {
            return "Hashcode mismatch";
        }

        /// <summary>
        /// Writes and reads nothing; a field added later must appear in both methods in the same
        /// order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
        }

        public void Deserialize(BinaryReader reader)
        {
        }
    }
}
