/*
 * Writes objects as UTF-8 JSON with Json.NET and reads the JSON back into typed instances,
 * choosing members by Unity's serializer rules. A private contract resolver, held once in the
 * shared settings, picks fields instead of properties. It treats the game's [Serializable]
 * enumerable classes as objects and makes every chosen field readable and writable, so private
 * [SerializeField] fields make the round trip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Galbezo.Network.Serializer
{
    /// <summary>
    /// UTF-8 JSON with the field rules of Unity's serializer: public fields and fields marked
    /// SerializeField are written, properties are not; fields missing in the JSON keep their
    /// defaults.
    /// </summary>
    public class UnityJsonSerializer : ISerializer
    {
        public static readonly UnityJsonSerializer Instance = new UnityJsonSerializer();

        /// <summary>
        /// Json.NET caches contracts per resolver instance, so a single resolver keeps the
        /// reflection work to the first use of each type.
        /// </summary>
        private readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldContractResolver()
        };

        public byte[] Serialize(object data)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data, settings));
        }

        public T Deserialize<T>(byte[] data)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data), settings);
        }

        private class UnityFieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                // The walk goes up the base types one level at a time with DeclaredOnly, because
                // GetFields on a derived type does not return the private fields of its base
                // types.
                for (var type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Public fields are kept unless they are marked [NonSerialized];
                        // non-public fields are kept only with [SerializeField]. Auto-property
                        // backing fields are private and unmarked, so properties drop out.
                        if (field.IsPublic ? !field.IsNotSerialized : field.IsDefined(typeof(SerializeField), true))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            /// <summary>
            /// A [Serializable] class of the game's is an object even when it is enumerable; only
            /// arrays and lists are arrays.
            /// </summary>
            protected override JsonContract CreateContract(Type objectType)
            {
                // This only applies to types outside the core library that declare [Serializable]
                // themselves (not inherited) and implement IEnumerable. List<T> and arrays belong
                // to the core library, so they stay JSON arrays.
                if (objectType.Assembly != typeof(object).Assembly && objectType.IsDefined(typeof(SerializableAttribute), false)
                    && typeof(IEnumerable).IsAssignableFrom(objectType))
                {
                    return CreateObjectContract(objectType);
                }
                return base.CreateContract(objectType);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                // The base method marks private fields without a Json.NET attribute as neither
                // readable nor writable. Forcing both flags lets the selected private fields be
                // written and read.
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
