/*
 * A deck message holding a list of card ids; its nested Serializer writes an Int32 count followed
 * by each id as an 8-byte long, and reads them back in the same order.
 */
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.VOs
{
    public class DeckPhotonVO
    {
        /// <summary>
        /// Readonly fixes only the list reference; ids are added to the list in place.
        /// </summary>
        public readonly List<ObscuredLong> CardIds;

        public DeckPhotonVO()
        {
            CardIds = new List<ObscuredLong>();
        }


        public class Serializer : ISerializer<DeckPhotonVO>
        {
            public void Serialize(BinaryWriter writer, DeckPhotonVO value)
            {
                // Writing the count first tells Deserialize how many ids follow: 3 cards take 4 +
                // 3×8 = 28 bytes.
                writer.Write(value.CardIds.Count);
                foreach (ObscuredLong cardId in value.CardIds)
                {
                    writer.Write((long)cardId);
                }
            }

            public DeckPhotonVO Deserialize(BinaryReader reader)
            {
                DeckPhotonVO value = new DeckPhotonVO();

                int length = reader.ReadInt32();
                for (int i = 0; i < length; i++)
                {
                    value.CardIds.Add((ObscuredLong)reader.ReadInt64());
                }

                return value;
            }
        }
    }
}
