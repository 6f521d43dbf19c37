// Stand-in for the Flare SDK's MiniJSON (Lanralio.MiniJSON): the same JSON library the Facebook SDK ships.
namespace Lanralio.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return Facebook.MiniJSON.Json.Serialize(obj);
        }

        public static object Deserialize(string json)
        {
            return Facebook.MiniJSON.Json.Deserialize(json);
        }
    }
}
