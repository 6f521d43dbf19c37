/*
 * Logs a token destroyed on the grid, with the destruction source and the cell coordinates, as a
 * shared info entry in the spell-system group. Serialization writes the source as one byte and
 * hands the coordinates to GridCoordinates' own serializer, so the size of the record after that
 * first byte depends on that serializer.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    public class DestroyTokenEvent : IMatchLogEvent
    {
        private EDestructionSources source;
        private GridCoordinates coordinate;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.TokenDestroy;

        public EMatchLogGroups Group => EMatchLogGroups.SpellSystem;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        public DestroyTokenEvent()
        {
        }

        public DestroyTokenEvent(EDestructionSources source, GridCoordinates coordinate)
        {
            this.source = source;
            this.coordinate = coordinate;
        }

        public string CreateLog()
        {
            return $"Destroyed token at {coordinate} by {source}";
        }

        public void Serialize(BinaryWriter writer)
        {
            // The source takes a single byte here, so Deserialize must read it with ReadByte
            // before the coordinates.
            writer.Write((byte) source);
            new GridCoordinates.Serializer().Serialize(writer, coordinate);
        }

        public void Deserialize(BinaryReader reader)
        {
            source = (EDestructionSources) reader.ReadByte();
            coordinate = new GridCoordinates.Serializer().Deserialize(reader);
        }
    }
}
