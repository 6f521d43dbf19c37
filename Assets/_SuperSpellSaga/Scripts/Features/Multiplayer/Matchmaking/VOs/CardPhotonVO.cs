/*
 * A card message that carries one spell definition id; its nested Serializer writes the id as a
 * plain 8-byte long and reads it back into an ObscuredLong.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.VOs
{
    public class CardPhotonVO
    {
        public ObscuredLong SpellDefinitionId;

        public class Serializer : ISerializer<CardPhotonVO>
        {
            public void Serialize(BinaryWriter writer, CardPhotonVO value)
            {
                // The cast yields the plain value, so only the unobscured number goes on the wire.
                writer.Write((long)value.SpellDefinitionId);
            }

            public CardPhotonVO Deserialize(BinaryReader reader)
            {
                return new CardPhotonVO
                {
                    SpellDefinitionId = (ObscuredLong)reader.ReadInt64()
                };
            }
        }
    }
}
