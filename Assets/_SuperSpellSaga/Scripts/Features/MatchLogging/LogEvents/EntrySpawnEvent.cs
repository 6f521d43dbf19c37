/*
 * Match log event for an entry spawned on the grid, storing its coordinates, spawning player id,
 * spawn source, source id and attachment type. The parameterless constructor serves readers that
 * fill fields through Deserialize. The other constructor records the event and reduces the player
 * to an int id.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using System.IO;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents
{
    /// <summary>
    /// Records an entry spawned on the grid: where, by whom (match player id, -1 for none), from which source and of which kind.
    /// </summary>
    public class EntrySpawnEvent : IMatchLogEvent
    {
        private GridCoordinates coordinates;
        private int spawnerId;
        private ESpawnSources source;
        private int spawnSourceId;
        private EAttachmentTypes attachmentType;

        public EMatchLogEventCodes EventCode => EMatchLogEventCodes.EntrySpawn;

        public EMatchLogGroups Group => EMatchLogGroups.Grid;

        public EMatchLogEventTypes EventType => EMatchLogEventTypes.Info;

        public bool IsShared => true;

        public EntrySpawnEvent()
        {
        }

        public EntrySpawnEvent(GridCoordinates coordinates, SuperSpellPlayer spawner, ESpawnSources source, int spawnSourceId, EAttachmentTypes attachmentType)
        {
            this.coordinates = coordinates;
            // A null spawner is stored as -1, so an entry spawned with no player logs as "by
            // player -1".
            spawnerId = spawner != null ? spawner.MatchPlayerId : -1;
            this.source = source;
            this.spawnSourceId = spawnSourceId;
            this.attachmentType = attachmentType;
        }

        public string CreateLog()
        {
            return $"Spawned {attachmentType} at {coordinates} by player {spawnerId} from {source} ({spawnSourceId})";
        }

        public void Serialize(BinaryWriter writer)
        {
            // Field order is coordinates, spawner id as Int32, source as a byte, source id as
            // Int32, then attachment type as a byte.
            new GridCoordinates.Serializer().Serialize(writer, coordinates);
            writer.Write(spawnerId);
            // The byte casts require both enums' values to fit in 0 to 255.
            writer.Write((byte) source);
            writer.Write(spawnSourceId);
            writer.Write((byte) attachmentType);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Must read in exactly the order Serialize writes; any mismatch shifts every later
            // field.
            coordinates = new GridCoordinates.Serializer().Deserialize(reader);
            spawnerId = reader.ReadInt32();
            source = (ESpawnSources) reader.ReadByte();
            spawnSourceId = reader.ReadInt32();
            attachmentType = (EAttachmentTypes) reader.ReadByte();
        }
    }
}
