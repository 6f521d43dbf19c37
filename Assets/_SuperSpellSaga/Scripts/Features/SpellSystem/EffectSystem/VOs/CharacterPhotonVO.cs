/*
 * Carries a character's id and hit points. A nested binary serializer writes the id as a long and
 * the hit points as an int, 12 bytes per record, and Deserialize reads them back in that same
 * order.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [Serializable]
    public class CharacterPhotonVO
    {
        public ObscuredLong CharacterId;
        public ObscuredInt HitPoints;
    
        public class Serializer : ISerializer<CharacterPhotonVO>
		{
			public void Serialize(System.IO.BinaryWriter writer, CharacterPhotonVO value)
			{
				writer.Write((long)value.CharacterId);
				writer.Write((int) value.HitPoints);
			}

			public CharacterPhotonVO Deserialize(System.IO.BinaryReader reader)
			{
				return new CharacterPhotonVO
				{
					CharacterId = reader.ReadInt64(),
					HitPoints = reader.ReadInt32(),
				};
			}
		}
    }
}
