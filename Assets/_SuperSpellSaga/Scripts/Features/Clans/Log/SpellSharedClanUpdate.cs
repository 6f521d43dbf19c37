/*
 * Clan update carrying a request owner's tag and a total point count, with a binary serializer
 * that writes the tag and then the total.
 */
using System.IO;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log
{
    public class SpellSharedClanUpdate : IClanUpdate
    {
        public EClanUpdates Type => EClanUpdates.SpellShared;

        public string RequestOwnerTag { get; private set; }

        public int TotalPoints { get; private set; }

        public SpellSharedClanUpdate(string requestOwnerTag, int totalPoints)
        {
            RequestOwnerTag = requestOwnerTag;
            TotalPoints = totalPoints;
        }

        public class Serializer : ISerializer<SpellSharedClanUpdate>
        {
            public void Serialize(BinaryWriter writer, SpellSharedClanUpdate value)
            {
                // A length-prefixed tag comes first, followed by the four-byte total; Deserialize
                // reads them back in that same order.
                writer.Write(value.RequestOwnerTag);
                writer.Write(value.TotalPoints);
            }

            /// <summary>
            /// Reads the tag with ReadString and then the total with ReadInt32, matching the layout
            /// Serialize wrote.
            /// </summary>
            public SpellSharedClanUpdate Deserialize(BinaryReader reader)
            {
                string requestOwnerTag = reader.ReadString();
                int totalPoints = reader.ReadInt32();

                return new SpellSharedClanUpdate(requestOwnerTag, totalPoints);
            }
        }
    }
}
