/*
 * Single chat line together with a member level. ClanLog merges these into CombinedTextLogMessage
 * entries, and the serializer writes the level followed by the text.
 */
using System.IO;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class TextClanLogMessage : ITextClanLogMessage
    {
        public EClanLogTypes Type => EClanLogTypes.Text;

        public int MemberLevel { get; set; }

        public string Message { get; set; }

        public TextClanLogMessage(int memberLevel, string message)
        {
            MemberLevel = memberLevel;
            Message = message;
        }

        public class Serializer : ISerializer<TextClanLogMessage>
        {
            public void Serialize(BinaryWriter writer, TextClanLogMessage value)
            {
                writer.Write(value.MemberLevel);
                // Written as a length-prefixed string, which Deserialize reads back with
                // ReadString after the four-byte level.
                writer.Write(value.Message);
            }

            public TextClanLogMessage Deserialize(BinaryReader reader)
            {
                // The read order must match Serialize: level first, then text.
                int memberLevel = reader.ReadInt32();
                string message = reader.ReadString();

                return new TextClanLogMessage(memberLevel, message);
            }
        }
    }
}
