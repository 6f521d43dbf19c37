/*
 * Match log warning for a grid entry that could not be destroyed, recording only its coordinates.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records a destroy request for an entry that was no longer on the grid.
    /// </summary>
    public class EntryDestroyFailedEvent : IMatchLogEvent
    {
        private GridCoordinates coordinates;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.EntryDestroyFailed;

        public EMatchLogGroups Group => EMatchLogGroups.Grid;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Warning;

        public bool IsShared => true;

        /// <summary>
        /// Used for reading; coordinates stay default until Deserialize runs.
        /// </summary>
        public EntryDestroyFailedEvent()
        {
        }

        public EntryDestroyFailedEvent(GridCoordinates coordinates)
        {
            this.coordinates = coordinates;
        }

        public string CreateLog()
        {
            return $"Failed to destroy entry at {coordinates}";
        }

        public void Serialize(BinaryWriter writer)
        {
            // The payload is only the coordinates, written through a fresh serializer that
            // Deserialize mirrors.
            new GridCoordinates.Serializer().Serialize(writer, coordinates);
        }

        public void Deserialize(BinaryReader reader)
        {
            coordinates = new GridCoordinates.Serializer().Deserialize(reader);
        }
    }
}
