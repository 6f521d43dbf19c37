/*
 * Wraps a player id string in an ObscuredString and gives it value equality, ordinal ordering and
 * binary serialization.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities
{
    public class PlayerId : IEquatable<PlayerId>, IComparable<PlayerId>
    {
        private readonly ObscuredString id;

        public static implicit operator string(PlayerId playerId)
        {
            // A null PlayerId converts to a null string instead of throwing.
            return playerId?.id;
        }

        public PlayerId(ObscuredString id)
        {
            this.id = id;
        }

        public bool Equals(PlayerId other)
        {
            // Both ids are converted to plain strings, and the strings are compared ordinally.
            return string.Equals((string)id, (string)other.id);
        }

        public int CompareTo(PlayerId other)
        {
            // Ordinal comparison gives a culture-independent order, consistent with Equals.
            return string.CompareOrdinal(id, other.id);
        }

        public override bool Equals(object obj)
        {
            PlayerId other = obj as PlayerId;
            // Anything that is not a PlayerId, null included, is unequal.
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public override string ToString()
        {
            return id.ToString();
        }

        public class Serializer : ISerializer<PlayerId>
        {
            public void Serialize(System.IO.BinaryWriter writer, PlayerId value)
            {
                // Writes the plain string with the BinaryWriter length prefix, which ReadString
                // below reads back.
                writer.Write(value.id);
            }

            public PlayerId Deserialize(System.IO.BinaryReader reader)
            {
                return new PlayerId(reader.ReadString());
            }
        }
    }
}
