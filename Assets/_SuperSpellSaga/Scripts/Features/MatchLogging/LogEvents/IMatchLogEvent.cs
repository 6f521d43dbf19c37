/*
 * A match log entry with its code, severity type and group, a shared flag, text rendering through
 * CreateLog and binary round-tripping via BinaryWriter and BinaryReader.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    public interface IMatchLogEvent
    {
        EMatchLogEventCodes EventCode { get; }

        EMatchLogEventTypes EventType { get; }

        EMatchLogGroups Group { get; } 

        bool IsShared { get; }

        string CreateLog();

        void Serialize(BinaryWriter writer);

        void Deserialize(BinaryReader reader);
    }
}
