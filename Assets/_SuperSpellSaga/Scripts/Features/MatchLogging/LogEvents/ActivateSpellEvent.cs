/*
 * Records that a spell is being activated as a shared info entry in the spell-system log group,
 * carrying only the spell id. The id is written and read back as one 4-byte int, and CreateLog
 * turns it into readable text.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    public class ActivateSpellEvent : IMatchLogEvent
    {
        private int spellId;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.ActiveSpell;

        public EMatchLogGroups Group => EMatchLogGroups.SpellSystem;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        /// <summary>
        /// Leaves spellId at 0 so Deserialize can fill it from a stored record.
        /// </summary>
        public ActivateSpellEvent()
        {
        }

        public ActivateSpellEvent(int spellId)
        {
            this.spellId = spellId;
        }

        public string CreateLog()
        {
            return $"Activating spell: {spellId}";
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
