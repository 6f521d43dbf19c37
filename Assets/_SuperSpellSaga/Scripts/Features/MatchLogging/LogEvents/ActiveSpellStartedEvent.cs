/*
 * Logs the start of an active spell as a shared info entry in the spell-system group, holding just
 * the spell id. Serialize and Deserialize move that id as a single 4-byte int, and CreateLog
 * formats it for display.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    public class ActiveSpellStartedEvent : IMatchLogEvent
    {
        private int spellId;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.ActiveSpellStarted;

        public EMatchLogGroups Group => EMatchLogGroups.SpellSystem;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        /// <summary>
        /// Default constructor leaves spellId at 0 until Deserialize reads the stored value.
        /// </summary>
        public ActiveSpellStartedEvent()
        {
        }

        public ActiveSpellStartedEvent(int spellId)
        {
            this.spellId = spellId;
        }

        public string CreateLog()
        {
            return $"Active spell started: {spellId}";
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(spellId);
        }

        public void Deserialize(BinaryReader reader)
        {
            spellId = reader.ReadInt32();
        }
    }
}
