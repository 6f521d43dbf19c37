/*
 * String-keyed store of string values, with int helpers that go through text, plus a binary
 * serializer that writes a count followed by key and value pairs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class ParameterStorage
    {
        private readonly Dictionary<string, string> parameters;

        public ParameterStorage()
        {
            parameters = new Dictionary<string, string>();
        }

        public bool Has(string id)
        {
            return parameters.ContainsKey(id);
        }

        public void SetInt(string id, int value)
        {
            // Stored as text, so GetInt must parse it back; any id can overwrite a value set by
            // SetString.
            parameters[id] = value.ToString();
        }

        public void SetString(string id, string value)
        {
            parameters[id] = value;
        }

        /// <summary>
        /// A missing key yields an empty string, not null.
        /// </summary>
        public string GetString(string id)
        {
            string value;

            if (!parameters.TryGetValue(id, out value))
            {
                value = string.Empty;
            }

            return value;
        }

        /// <summary>
        /// A missing key yields 0. A stored value that is not an integer string makes int.Parse
        /// throw a FormatException; for example, SetString("a", "x") followed by GetInt("a")
        /// throws.
        /// </summary>
        public int GetInt(string id)
        {
            string value;

            if (parameters.TryGetValue(id, out value))
            {
                return int.Parse(value);
            }

            return 0;
        }

        public class Serializer : ISerializer<ParameterStorage>
        {
            public void Serialize(BinaryWriter writer, ParameterStorage value)
            {
                // The count comes first so Deserialize knows how many pairs to read. Keys and
                // values are written as BinaryWriter length-prefixed strings.
                writer.Write(value.parameters.Count);

                foreach (KeyValuePair<string, string> pair in value.parameters)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
            }

            public ParameterStorage Deserialize(BinaryReader reader)
            {
                var storage = new ParameterStorage();

                int count = reader.ReadInt32();

                for (int i = 0; i < count; i++)
                {
                    string key = reader.ReadString();
                    string value = reader.ReadString();

                    // SetString overwrites, so if a key repeats in the stream, the last value read
                    // wins.
                    storage.SetString(key, value);
                }

                return storage;
            }
        }
    }
}
