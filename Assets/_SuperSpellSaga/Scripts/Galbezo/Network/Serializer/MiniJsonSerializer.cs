/*
 * Converts objects to UTF-8 JSON and back; reading yields untyped plain objects, not instances
 * built for T. Deserialize parses the text into a Json.NET token tree, converts it through
 * ToPlainObject and then casts the result to T. T must therefore match the plain shape, such as
 * Dictionary<string, object> for a JSON object.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galbezo.Network.Serializer
{
    /// <summary>
    /// UTF-8 JSON read into plain objects: objects become Dictionary&lt;string, object&gt;, arrays
    /// List&lt;object&gt;, whole numbers long and other numbers double.
    /// </summary>
    public class MiniJsonSerializer : ISerializer
    {
        /// <summary>
        /// The class keeps no state, so this one shared instance serves every caller.
        /// </summary>
        public static readonly MiniJsonSerializer Instance = new MiniJsonSerializer();

        public byte[] Serialize(object data)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
        }

        public T Deserialize<T>(byte[] data)
        {
            var token = JToken.Parse(Encoding.UTF8.GetString(data));
            // The cast is an unboxing for value types: T = int on the text 5 throws, because the
            // boxed value is a long. A JSON null gives null for a reference type T.
            return (T)ToPlainObject(token);
        }

        private static object ToPlainObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlainObject(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in (JArray)token)
                    {
                        list.Add(ToPlainObject(item));
                    }
                    return list;
                case JTokenType.Integer:
                    // Every integer becomes a long here, including small ones such as 5.
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.Value<string>();
            }
        }
    }
}
