// Stand-in for Photon's client peer: custom type registration. Registered types travel the local "wire"
// as bytes: event content passes through the registered serialize and deserialize methods; between two
// players' processes (PhotonRelay) they travel as their code and bytes.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public delegate byte[] SerializeMethod(object customObject);

    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    public class PhotonPeer
    {
        private static readonly Dictionary<Type, KeyValuePair<SerializeMethod, DeserializeMethod>> customTypes = new Dictionary<Type, KeyValuePair<SerializeMethod, DeserializeMethod>>();
        private static readonly HashSet<byte> codes = new HashSet<byte>();
        private static readonly Dictionary<byte, DeserializeMethod> byCode = new Dictionary<byte, DeserializeMethod>();
        private static readonly Dictionary<Type, byte> codeOf = new Dictionary<Type, byte>();

        /// <summary>False when the type or the code is registered already.</summary>
        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            if (customTypes.ContainsKey(customType) || !codes.Add(code)) return false;
            customTypes[customType] = new KeyValuePair<SerializeMethod, DeserializeMethod>(serializeMethod, constructor);
            byCode[code] = constructor;
            codeOf[customType] = code;
            return true;
        }

        /// <summary>False for a type that is not registered.</summary>
        internal static bool Serialize(object content, out byte code, out byte[] bytes)
        {
            KeyValuePair<SerializeMethod, DeserializeMethod> methods;
            if (content == null || !customTypes.TryGetValue(content.GetType(), out methods))
            {
                code = 0;
                bytes = null;
                return false;
            }
            code = codeOf[content.GetType()];
            bytes = methods.Key(content);
            return true;
        }

        internal static object Deserialize(byte code, byte[] bytes)
        {
            return byCode[code](bytes);
        }

        /// <summary>What the receiver gets: registered types (also inside arrays and hashtables) as deserialized copies.</summary>
        internal static object OverTheWire(object content)
        {
            if (content == null) return null;
            KeyValuePair<SerializeMethod, DeserializeMethod> methods;
            if (customTypes.TryGetValue(content.GetType(), out methods))
                return methods.Value(methods.Key(content));
            object[] array = content as object[];
            if (array != null)
            {
                object[] copy = new object[array.Length];
                for (int i = 0; i < array.Length; i++) copy[i] = OverTheWire(array[i]);
                return copy;
            }
            Hashtable table = content as Hashtable;
            if (table != null)
            {
                Hashtable copy = new Hashtable();
                foreach (KeyValuePair<object, object> entry in table) copy[entry.Key] = OverTheWire(entry.Value);
                return copy;
            }
            return content;
        }
    }
}
