/*
 * Writes a Color as four floats in r, g, b, a order, 16 bytes in all, and reads them back in the
 * same order. The two methods must keep that order in step.
 */
using System.IO;
using UnityEngine;
using UnityUtilities.Persistence.Serializers.api;

namespace UnityUtilities.Persistence.Serializers
{
    public class ColorSerializer : ISerializer<Color>
    {
        public void Serialize(BinaryWriter writer, Color value)
        {
            writer.Write(value.r);
            writer.Write(value.g);
            writer.Write(value.b);
            writer.Write(value.a);
        }

        public Color Deserialize(BinaryReader reader)
        {
            float r = reader.ReadSingle();
            float g = reader.ReadSingle();
            float b = reader.ReadSingle();
            float a = reader.ReadSingle();

            return new Color(r, g, b, a);
        }
    }
}
