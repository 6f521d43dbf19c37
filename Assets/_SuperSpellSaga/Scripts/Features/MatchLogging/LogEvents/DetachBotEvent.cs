/*
 * Match log event for a bot being detached. It is logged in the Bot group as info, is shared, and
 * its text is fixed.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Carries no payload; the record is only its event code.
    /// </summary>
    public class DetachBotEvent : IMatchLogEvent
    {
        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.DetachBot;

        public EMatchLogGroups Group => EMatchLogGroups.Bot;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        public string CreateLog()
        {
            return "Detaching bot";
        }

        /// <summary>
        /// Writes nothing, so Deserialize reads nothing. Any field added here must be read back in
        /// Deserialize in the same order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
        }

        public void Deserialize(BinaryReader reader)
        {
        }
    }
}
