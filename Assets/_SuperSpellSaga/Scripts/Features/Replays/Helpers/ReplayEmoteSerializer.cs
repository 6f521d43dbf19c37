/*
 * Stores a replay emote as three ints in a fixed order: tick, emote ID, match player ID.
 */
using System.IO;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.Helpers {
  public class ReplayEmoteSerializer : ISerializer<ReplayEmote> {

    public void Serialize(BinaryWriter writer, ReplayEmote value) {
      writer.Write(value.Tick);
      writer.Write(value.EmoteId);
      writer.Write(value.MatchPlayerId);
    }

    /// <summary>
    /// Must read in the same order Serialize writes; swapping two fields would silently mix their
    /// values.
    /// </summary>
    public ReplayEmote Deserialize(BinaryReader reader) {
      return new ReplayEmote {
        Tick = reader.ReadInt32(),
        EmoteId = reader.ReadInt32(),
        MatchPlayerId = reader.ReadInt32()
      };
    }
  }
}
