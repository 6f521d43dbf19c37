/*
 * Logs that an active spell ended, pairing the spell id with the trigger that ended it, as a
 * shared info entry in the spell-system group. Both values travel as 4-byte ints: the trigger enum
 * is cast to int on write and back to the enum on read.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    public class ActiveSpellFinishedEvent : IMatchLogEvent
    {
        private ESpellEffectTriggers trigger;
        private int spellId;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.ActiveSpellFinished;

        public EMatchLogGroups Group => EMatchLogGroups.SpellSystem;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        public ActiveSpellFinishedEvent()
        {
        }

        public ActiveSpellFinishedEvent(ESpellEffectTriggers trigger, int spellId)
        {
            this.trigger = trigger;
            this.spellId = spellId;
        }

        public string CreateLog()
        {
            return $"Active spell '{spellId}' finished by: {trigger}";
        }

        public void Serialize(BinaryWriter writer)
        {
            // Trigger is written first and spell id second, and Deserialize must read in this same
            // order or the two values swap.
            writer.Write((int) trigger);
            writer.Write(spellId);
        }

        public void Deserialize(BinaryReader reader)
        {
            trigger = (ESpellEffectTriggers) reader.ReadInt32();
            spellId = reader.ReadInt32();
        }
    }
}
