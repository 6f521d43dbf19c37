/*
 * Clan update saying that a member started a spell point request. It holds the member's tag and
 * the request in its backend form. The serializer writes the tag, then the request as a JSON
 * string produced by Unity's JsonUtility.
 */
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using UnityUtilities.Persistence.Serializers.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log
{
    public class RequestStartedClanUpdate : IClanUpdate
    {
        public EClanUpdates Type => EClanUpdates.SpellRequestStarted;

        public string MemberTag { get; private set; }

        public BackendSpellPointRequest Request { get; private set; }

        /// <summary>
        /// Ensures Request is never null even before it is filled, since the serializer uses this
        /// constructor and then sets both properties.
        /// </summary>
        private RequestStartedClanUpdate()
        {
            Request = new BackendSpellPointRequest();
        }

        public RequestStartedClanUpdate(ClanMember member) : this()
        {
            MemberTag = member.Tag;
            // ToBackend is called directly on the member's request, so the member must have one.
            Request = member.SpellPointRequest.ToBackend();
        }

        public class Serializer : ISerializer<RequestStartedClanUpdate>
        {
            public void Serialize(BinaryWriter writer, RequestStartedClanUpdate value)
            {
                writer.Write(value.MemberTag);
                // The request travels as JSON text inside a length-prefixed string, so only the
                // fields JsonUtility serializes survive the round trip.
                writer.Write(JsonUtility.ToJson(value.Request));
            }

            public RequestStartedClanUpdate Deserialize(BinaryReader reader)
            {
                // The nested Serializer can set the private setters because it is declared inside
                // the class; the JSON read replaces the default request.
                var deserialized = new RequestStartedClanUpdate()
                {
                    MemberTag = reader.ReadString(),
                    Request = JsonUtility.FromJson<BackendSpellPointRequest>(reader.ReadString())
                };

                return deserialized;
            }
        }
    }
}
