/*
 * Replay log payload pairing a match record with a user tag. Its serializer writes the match
 * through MatchData's own serializer and then writes the tag.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class ReplayClanLogMessage : IClanLogMessage
    {
        public EClanLogTypes Type => EClanLogTypes.Replay;

        public MatchData Match { get; set; }

        public string UserTag { get; set; }

        public ReplayClanLogMessage(MatchData match, string userTag)
        {
            Match = match;
            UserTag = userTag;
        }

        public class Serializer : ISerializer<ReplayClanLogMessage>
        {
            private readonly ISerializer<MatchData> matchSerializer;

            public Serializer()
            {
                matchSerializer = new MatchData.Serializer();
            }

            /// <summary>
            /// The field order here must match Deserialize: match bytes first, then the
            /// length-prefixed tag.
            /// </summary>
            public void Serialize(BinaryWriter writer, ReplayClanLogMessage value)
            {
                matchSerializer.Serialize(writer, value.Match);
                writer.Write(value.UserTag);
            }

            /// <summary>
            /// The match serializer must consume exactly its own bytes, so that ReadString starts
            /// at the tag.
            /// </summary>
            public ReplayClanLogMessage Deserialize(BinaryReader reader)
            {
                MatchData match = matchSerializer.Deserialize(reader);
                string userTag = reader.ReadString();

                return new ReplayClanLogMessage(match, userTag);
            }
        }
    }
}
