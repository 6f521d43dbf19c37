/*
 * Match log event for an entry destroyed on the grid, storing its coordinates and destruction
 * source. The parameterless constructor lets a reader create an empty event and fill it through
 * Deserialize. The other constructor is used when recording.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records an entry destroyed on the grid and what destroyed it.
    /// </summary>
    public class EntryDestroyEvent : IMatchLogEvent
    {
        private GridCoordinates coordinates;
        private EDestructionSources source;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.EntryDestroy;

        public EMatchLogGroups Group => EMatchLogGroups.Grid;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        /// <summary>
        /// Leaves default fields until Deserialize sets them.
        /// </summary>
        public EntryDestroyEvent()
        {
        }

        public EntryDestroyEvent(GridCoordinates coordinates, EDestructionSources source)
        {
            this.coordinates = coordinates;
            this.source = source;
        }

        public string CreateLog()
        {
            // Uses the coordinates' ToString and the enum member name.
            return $"Destroyed entry at {coordinates} by {source}";
        }

        public void Serialize(BinaryWriter writer)
        {
            new GridCoordinates.Serializer().Serialize(writer, coordinates);
            // The source is stored as one byte, so EDestructionSources values must fit in 0 to 255
            // to read back correctly.
            writer.Write((byte) source);
        }

        public void Deserialize(BinaryReader reader)
        {
            coordinates = new GridCoordinates.Serializer().Deserialize(reader);
            // Read after the coordinates, mirroring the write order.
            source = (EDestructionSources) reader.ReadByte();
        }
    }
}
