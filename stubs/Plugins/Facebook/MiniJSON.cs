// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON): JSON text to and from plain dictionaries, lists and values.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;; null for text that is no JSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                return ToPlain(JToken.Parse(json));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties()) dictionary[property.Name] = ToPlain(property.Value);
                    return dictionary;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token) list.Add(ToPlain(item));
                    return list;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
