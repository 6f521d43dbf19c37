/*
 * Serializes values of a base type polymorphically. Each concrete subtype is registered with a
 * unique integer id and its own serializer. Serialize writes the id of the value's runtime type
 * followed by that serializer's output, and Deserialize reads the id back and hands the rest of
 * the stream to the matching serializer. Both dictionaries are filled together in RegisterType, so
 * each registered type has one id and each id one serializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Persistence.Serializers.api;

namespace UnityUtilities.Persistence.Serializers.impl
{
    public class ComplexTypeSerializer<TType> : ISerializer<TType>
    {
        private readonly Dictionary<int, ISerializer<TType>> serializers;
        private readonly Dictionary<Type, int> idLookUp;

        // ------------------------------------------------------------------
        public ComplexTypeSerializer()
        {
            serializers = new Dictionary<int, ISerializer<TType>>();
            idLookUp = new Dictionary<Type, int>();
        }

        // ------------------------------------------------------------------
        public void RegisterType<T>(int id, ISerializer<T> serializer) where T : TType
        {
            // Both checks run before either dictionary changes, so a rejected registration leaves
            // the serializer unchanged.
            if (idLookUp.ContainsKey(typeof(T)))
                throw new Exception($"[{GetType().Name}] The type '{typeof(T)}' is already registered");

            if (serializers.ContainsKey(id))
                throw new Exception($"[{GetType().Name}] The action id '{id}' is already used!");

            idLookUp.Add(typeof(T), id);
            serializers.Add(id, new InternalSerializer<T>(serializer));
        }

        /// <summary>
        /// For types with no data: only the id is written, and reading creates a new instance with
        /// the parameterless constructor.
        /// </summary>
        public void RegisterType<T>(int id) where T : TType, new()
        {
            RegisterType(id, new InternalEmptySerializer<T>());
        }

        public Type GetSerializerType(ObscuredInt actionId)
        {
            // Returns the type of the wrapping serializer, an InternalSerializer of the registered
            // type, or null for an unknown id.
            if (serializers.TryGetValue(actionId, out ISerializer<TType> serializer))
                return serializer.GetType();

            return null;
        }

        // ------------------------------------------------------------------
        public void Serialize(BinaryWriter writer, TType value)
        {
            // The lookup uses the exact runtime type, so a subclass of a registered type is not
            // found and throws. A null value throws before any lookup.
            if (idLookUp.TryGetValue(value.GetType(), out var id))
            {
                if (serializers.TryGetValue(id, out var serializer))
                {
                    // The id is written as a 4-byte int, matching ReadInt32 in Deserialize, e.g.
                    // id 3 followed by the payload of the type registered under 3.
                    writer.Write(id);
                    serializer.Serialize(writer, value);
                }
                else
                {
                    throw new Exception(
                        $"[{GetType().Name}] No serializer found for action id '{id}'!");
                }
            }
            else
            {
                throw new Exception(
                    $"[{GetType().Name}] No registered action id found for action '{value.GetType()}'!");
            }
        }

        public TType Deserialize(BinaryReader reader)
        {
            var id = reader.ReadInt32();

            if (serializers.TryGetValue(id, out var serializer))
            {
                var deserialized = serializer.Deserialize(reader);
                return deserialized;
            }
            else
            {
                throw new Exception($"[{GetType().Name}] Deserializing of value '{id}' failed!");
            }
        }

        // ------------------------------------------------------------------
        private class InternalSerializer<T> : ISerializer<TType> where T : TType
        {
            private readonly ISerializer<T> serializer;

            // ------------------------------------------------------------------
            public InternalSerializer(ISerializer<T> serializer)
            {
                this.serializer = serializer;
            }

            public void Serialize(BinaryWriter writer, TType value)
            {
                // The cast throws if the value is not a T. The outer Serialize only reaches here
                // with a value whose runtime type was registered as T.
                var casted = (T) value;
                serializer.Serialize(writer, casted);
            }

            public TType Deserialize(BinaryReader reader)
            {
                return serializer.Deserialize(reader);
            }
        }

        private class InternalEmptySerializer<T> : ISerializer<T> where T : TType, new()
        {
            public void Serialize(BinaryWriter writer, T value)
            {
                // do nothing -> no value for serialization
            }

            public T Deserialize(BinaryReader reader)
            {
                return new T();
            }
        }
    }
}
