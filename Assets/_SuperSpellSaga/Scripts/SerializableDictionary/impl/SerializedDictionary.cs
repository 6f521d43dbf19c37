using System;
using System.Collections.Generic;

namespace SerializableDictionary.impl
{
    /// <summary>
    /// A dictionary that subclasses close over concrete key and value types, so that an asset can
    /// hold it as a serialized field (e.g. an enum-to-int lookup table).
    /// </summary>
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
