/*
 * Carries a free-form debug message in the debug group with IsShared false, and its log text is
 * the message itself. The message is stored in BinaryWriter's length-prefixed string format and
 * read back with ReadString.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    public class DebugMatchLogEvent : IMatchLogEvent
    {
        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.Debug;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Debug;

        public EMatchLogGroups Group => EMatchLogGroups.Debug;

        public bool IsShared => false;

        public string Message { get; set; }

        public DebugMatchLogEvent()
        {

        }

        public DebugMatchLogEvent(string message)
        {
            Message = message;
        }

        public string CreateLog()
        {
            return Message;
        }

        public void Serialize(BinaryWriter writer)
        {
            // BinaryWriter.Write(string) throws on null, so Message must be set before
            // serializing.
            writer.Write(Message);
        }

        public void Deserialize(BinaryReader reader)
        {
            Message = reader.ReadString();
        }
    }
}
