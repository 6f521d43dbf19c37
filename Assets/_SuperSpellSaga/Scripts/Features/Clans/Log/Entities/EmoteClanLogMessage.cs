/*
 * Emote log payload holding an emote id, with a serializer that stores the id as one 32-bit
 * integer.
 */
using System.IO;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class EmoteClanLogMessage : IClanLogMessage
    {
        public EClanLogTypes Type => EClanLogTypes.Emote;

        public int EmoteId { get; private set; }

        public EmoteClanLogMessage(int emoteId)
        {
            EmoteId = emoteId;
        }

        public class Serializer : ISerializer<EmoteClanLogMessage>
        {
            public void Serialize(BinaryWriter writer, EmoteClanLogMessage value)
            {
                writer.Write(value.EmoteId);
            }

            /// <summary>
            /// Reads back exactly the four bytes that Serialize wrote, so the reader must be
            /// positioned at them.
            /// </summary>
            public EmoteClanLogMessage Deserialize(BinaryReader reader)
            {
                return new EmoteClanLogMessage(reader.ReadInt32());
            }
        }
    }
}
