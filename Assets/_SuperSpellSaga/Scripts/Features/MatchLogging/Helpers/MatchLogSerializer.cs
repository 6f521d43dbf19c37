/*
 * Writes a MatchLog to a binary stream and reads it back. The format has no field tags and relies
 * on position: version, player count, each player's index, seed and name, event count, then for
 * each event its tick, player index, randomizer usage, a one-byte event code and the event's own
 * payload. Deserialize must read in exactly this order.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Data;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers
{
    public class MatchLogSerializer
    {
        public void Serialize(BinaryWriter writer, MatchLog log)
        {
            writer.Write(log.Version);

            var playerCount = log.Players.Count;
            writer.Write(playerCount);
            foreach (var player in log.Players)
            {
                writer.Write(player.PlayerIndex);
                writer.Write(player.Seed);
                writer.Write(player.PlayerName);
            }

            var eventCount = log.Events.Count;
            writer.Write(eventCount);
            foreach (var entry in log.Events)
            {
                writer.Write(entry.Tick);
                writer.Write(entry.PlayerIndex);
                writer.Write(entry.RandomizerUsage);
                // The code is cut to a byte, so only codes from 0 to 255 read back unchanged.
                writer.Write((byte) entry.Event.EventCode);
                // Each event writes its own payload, and it must read back exactly the bytes it
                // wrote or every field after it is misread.
                entry.Event.Serialize(writer);
            }
        }

        public MatchLog Deserialize(BinaryReader reader, ILogEventCreator eventCreator)
        {
            var version = reader.ReadString();

            var matchLog = new MatchLog(version);

            {
                var playerCount = reader.ReadInt32();
                for (var i = 0; i < playerCount; i++)
                {
                    // Object initializers run in the order written, which matches the write order
                    // of index, seed and name.
                    var player = new MatchLogPlayer
                    {
                        PlayerIndex = reader.ReadInt32(),
                        Seed = reader.ReadInt32(),
                        PlayerName = reader.ReadString()
                    };
                    matchLog.Players.Add(player);
                }
            }

            {
                var eventCount = reader.ReadInt32();
                for (var i = 0; i < eventCount; i++)
                {
                    var entry = new MatchLogEntry {Tick = reader.ReadInt32(), PlayerIndex = reader.ReadInt32(), RandomizerUsage = reader.ReadInt32()};

                    var code = (EMatchLogEventCodes) reader.ReadByte();
                    // The creator builds an empty event for the code, and the event then fills
                    // itself from the stream.
                    entry.Event = eventCreator.CreateEvent(code);
                    entry.Event.Deserialize(reader);

                    matchLog.Events.Add(entry);
                }
            }

            return matchLog;
        }
    }
}
