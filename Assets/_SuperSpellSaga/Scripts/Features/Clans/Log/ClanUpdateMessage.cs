/*
 * Defines clan update notifications and their binary encoding. ClanUpdateMessage wraps one
 * IClanUpdate, and ClanUpdateSerializer writes it as an int32 update type followed by a payload
 * from the serializer registered for that type. Each update class carries a nested Serializer for
 * its own payload. Some write plain strings and ints, while the modified and member-joined updates
 * write their data as one JSON string from Unity's JsonUtility. Adding an update type means adding
 * a class, its Serializer and a registration in the ClanUpdateSerializer constructor, or
 * dictionary lookups for that type fail.
 */
using System.Collections.Generic;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using UnityEngine;
using UnityUtilities.Persistence.Serializers.api;
using UnityUtilities.Persistence.Serializers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log
{
    public class ClanUpdateMessage
    {
        public IClanUpdate Update { get; private set; }

        /// <summary>
        /// Derived from the wrapped update rather than stored, so the type tag always matches the
        /// payload object.
        /// </summary>
        public EClanUpdates UpdateType => Update.Type;

        public ClanUpdateMessage(IClanUpdate update)
        {
            Update = update;
        }

        /// <summary>
        /// Plain cast of the wrapped update. Callers should check UpdateType first, because asking
        /// for the wrong class throws InvalidCastException.
        /// </summary>
        public T GetData<T>() where T : IClanUpdate
        {
            return (T) Update;
        }
    }
    
    public class ClanUpdateSerializer : ISerializer<ClanUpdateMessage>
    {
        /// <summary>
        /// Keyed by update type. The registered entries are the only types this serializer handles,
        /// and the dictionary indexer throws KeyNotFoundException for any other.
        /// </summary>
        private readonly Dictionary<EClanUpdates, ISerializer<IClanUpdate>> serializers;
        
        public ClanUpdateSerializer()
        {
            // The nested comparer hashes an update type to its numeric enum value and compares two
            // types with Equals.
            serializers = new Dictionary<EClanUpdates, ISerializer<IClanUpdate>>(new Comparer());
            
            serializers.Add(EClanUpdates.Modified, new GenericSerializer<IClanUpdate, ModifiedClanUpdate>(new ModifiedClanUpdate.Serializer()));
            serializers.Add(EClanUpdates.MemberJoined, new GenericSerializer<IClanUpdate, MemberJoinedClanUpdate>(new MemberJoinedClanUpdate.Serializer()));
            serializers.Add(EClanUpdates.MemberLeft, new GenericSerializer<IClanUpdate, MemberLeftClanUpdate>(new MemberLeftClanUpdate.Serializer()));
            serializers.Add(EClanUpdates.MemberLevelChange, new GenericSerializer<IClanUpdate, MemberLevelClanUpdate>(new MemberLevelClanUpdate.Serializer()));
            serializers.Add(EClanUpdates.SpellRequestStarted, new GenericSerializer<IClanUpdate, RequestStartedClanUpdate>(new RequestStartedClanUpdate.Serializer()));
            serializers.Add(EClanUpdates.SpellShared, new GenericSerializer<IClanUpdate, SpellSharedClanUpdate>(new SpellSharedClanUpdate.Serializer()));
            serializers.Add(EClanUpdates.SpellRequestCollected, new GenericSerializer<IClanUpdate, RequestCollectedClanUpdate>(new RequestCollectedClanUpdate.Serializer()));
        }
        
        public void Serialize(BinaryWriter writer, ClanUpdateMessage value)
        {
            // Looked up before anything is written, so an unregistered type throws without leaving
            // a partial record in the stream.
            ISerializer<IClanUpdate> serializer = serializers[value.UpdateType];
            
            writer.Write((int)value.UpdateType);

            serializer.Serialize(writer, value.Update);
        }

        public ClanUpdateMessage Deserialize(BinaryReader reader)
        {
            // Mirrors Serialize: the int32 type comes first and selects the payload serializer for
            // the bytes that follow.
            EClanUpdates updateType = (EClanUpdates)reader.ReadInt32();
            
            ISerializer<IClanUpdate> serializer = serializers[updateType];
            
            IClanUpdate clanUpdate = serializer.Deserialize(reader);

            return new ClanUpdateMessage(clanUpdate);
        }
        
        private class Comparer : IEqualityComparer<EClanUpdates>
        {
            public bool Equals(EClanUpdates x, EClanUpdates y)
            {
                return x.Equals(y);
            }

            public int GetHashCode(EClanUpdates obj)
            {
                return (int) obj;
            }
        }
    }
    
    public class RequestCollectedClanUpdate : IClanUpdate
    {
        public EClanUpdates Type => EClanUpdates.SpellRequestCollected;
        
        public string MemberTag { get; private set; }

        public RequestCollectedClanUpdate(string memberTag)
        {
            MemberTag = memberTag;
        }

        /// <summary>
        /// The payload is only the member tag, as one length-prefixed string.
        /// </summary>
        public class Serializer : ISerializer<RequestCollectedClanUpdate>
        {
            public void Serialize(BinaryWriter writer, RequestCollectedClanUpdate value)
            {
                writer.Write(value.MemberTag);
            }

            public RequestCollectedClanUpdate Deserialize(BinaryReader reader)
            {
                return new RequestCollectedClanUpdate(reader.ReadString());
            }
        }
    }

    public class ModifiedClanUpdate : IClanUpdate
    {
        public EClanUpdates Type => EClanUpdates.Modified;
        
        public ClanModificationData Data { get; private set; }

        /// <summary>
        /// Used only by the nested Serializer's object initializer, which can reach private members
        /// and set Data after construction.
        /// </summary>
        private ModifiedClanUpdate()
        {
        }
        
        public ModifiedClanUpdate(ClanModificationData data)
        {
            Data = data;
        }

        public class Serializer : ISerializer<ModifiedClanUpdate>
        {
            public void Serialize(BinaryWriter writer, ModifiedClanUpdate value)
            {
                // Converts the data to its backend form and stores it as JSON text in a single
                // string.
                writer.Write(JsonUtility.ToJson(value.Data.ToBackend()));
            }

            public ModifiedClanUpdate Deserialize(BinaryReader reader)
            {
                // Starts from the default value and fills it from the parsed backend JSON through
                // Update, the reverse of the ToBackend call in Serialize.
                ClanModificationData data = default;
                data.Update(JsonUtility.FromJson<BackendClanModifyData>(reader.ReadString()));
                
                return new ModifiedClanUpdate
                {
                    Data = data
                };
            }
        }
    }

    public class MemberJoinedClanUpdate : IClanUpdate
    {
        public EClanUpdates Type => EClanUpdates.MemberJoined;
        
        public BackendClanMember MemberData { get; private set; }

        /// <summary>
        /// Converts the member to its backend form at construction, so only that form is kept and
        /// later serialized.
        /// </summary>
        public MemberJoinedClanUpdate(Assets._SuperSpellSaga.Scripts.Features.Clans.Entities.ClanMember clanMember)
        {
            MemberData = clanMember.ToBackend();
        }

        private MemberJoinedClanUpdate()
        {
        }
        
        public class Serializer : ISerializer<MemberJoinedClanUpdate>
        {
            public void Serialize(BinaryWriter writer, MemberJoinedClanUpdate value)
            {
                // Member data is written as a JSON string through JsonUtility and parsed back into
                // BackendClanMember on read.
                writer.Write(JsonUtility.ToJson(value.MemberData));
            }

            public MemberJoinedClanUpdate Deserialize(BinaryReader reader)
            {
                return new MemberJoinedClanUpdate
                {
                    MemberData = JsonUtility.FromJson<BackendClanMember>(reader.ReadString())
                };
            }
        }
    }

    public class MemberLeftClanUpdate : IClanUpdate
    {
        public EClanUpdates Type => EClanUpdates.MemberLeft;
        
        public string MemberTag { get; private set; }

        public MemberLeftClanUpdate(string memberTag)
        {
            MemberTag = memberTag;
        }
        
        public class Serializer : ISerializer<MemberLeftClanUpdate>
        {
            public void Serialize(BinaryWriter writer, MemberLeftClanUpdate value)
            {
                writer.Write(value.MemberTag);
            }

            public MemberLeftClanUpdate Deserialize(BinaryReader reader)
            {
                return new MemberLeftClanUpdate(reader.ReadString());
            }
        }
    }

    public class MemberLevelClanUpdate : IClanUpdate
    {
        public EClanUpdates Type => EClanUpdates.MemberLevelChange;
        
        public string MemberTag { get; private set; }
        public int MemberLevel { get; private set; }

        public MemberLevelClanUpdate(string memberTag, int memberLevel)
        {
            MemberTag = memberTag;
            MemberLevel = memberLevel;
        }

        public class Serializer : ISerializer<MemberLevelClanUpdate>
        {
            public void Serialize(BinaryWriter writer, MemberLevelClanUpdate value)
            {
                // Tag first, then level. Deserialize reads them in the same order, so changing the
                // order on only one side breaks every stored record.
                writer.Write(value.MemberTag);
                writer.Write(value.MemberLevel);
            }

            public MemberLevelClanUpdate Deserialize(BinaryReader reader)
            {
                string memberTag = reader.ReadString();
                int memberLevel = reader.ReadInt32();
                
                return new MemberLevelClanUpdate(memberTag, memberLevel);
            }
        }
    }
}
