/*
 * Match log event for an entry moving from one grid cell to another under gravity, logged in the
 * Gravity group.
 */
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records an entry falling from one grid cell to another.
    /// </summary>
    public class GravityLogEvent : IMatchLogEvent
    {
        private GridCoordinates coordinates;
        private GridCoordinates targetCoordinates;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.Gravity;

        public EMatchLogGroups Group => EMatchLogGroups.Gravity;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        /// <summary>
        /// Reader constructor; both coordinates stay default until Deserialize.
        /// </summary>
        public GravityLogEvent()
        {
        }

        public GravityLogEvent(GridCoordinates coordinates, GridCoordinates targetCoordinates)
        {
            this.coordinates = coordinates;
            this.targetCoordinates = targetCoordinates;
        }

        public string CreateLog()
        {
            return $"Entry fell from {coordinates} to {targetCoordinates}";
        }

        public void Serialize(BinaryWriter writer)
        {
            // The origin is written first and the target second. Swapping the order in only one
            // method would reverse the fall direction in read logs.
            new GridCoordinates.Serializer().Serialize(writer, coordinates);
            new GridCoordinates.Serializer().Serialize(writer, targetCoordinates);
        }

        public void Deserialize(BinaryReader reader)
        {
            coordinates = new GridCoordinates.Serializer().Deserialize(reader);
            // Second read gives the target, matching the write order.
            targetCoordinates = new GridCoordinates.Serializer().Deserialize(reader);
        }
    }
}
