// Stand-in for Photon (ExitGames.Client.Photon): the property table (a missing key reads as null), debug levels and operation responses.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        /// <summary>Writes every entry of the given table into this one; a null value removes its key.</summary>
        internal void Merge(Hashtable changes)
        {
            foreach (KeyValuePair<object, object> entry in changes)
            {
                if (entry.Value == null) Remove(entry.Key);
                else base[entry.Key] = entry.Value;
            }
        }
    }

    public enum DebugLevel : byte
    {
        OFF = 0
    }

    /// <summary>The answer of a server operation. The local stand-in has no web RPCs, so none is ever made.</summary>
    public class OperationResponse
    {
    }
}
