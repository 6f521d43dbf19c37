/*
 * Holds one clan log event: its event type, the target member's tag and name, and a parameter bag.
 * The public constructor always starts with an empty ParameterStorage, which callers fill through
 * Parameters afterwards. The private constructor lets the nested Serializer attach the parameters
 * it has read back. The Serializer writes fields in a fixed order, and Deserialize reads them in
 * that same order.
 */
using System.IO;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    /// <summary>
    /// A clan event (join, leave, promotion, kick, reached rank, unlocked area, ...) about one
    /// member, with optional extra parameters such as the reached rank.
    /// </summary>
    public class EventClanLogMessage : IClanLogMessage
    {
        /// <summary>
        /// Fixed to Event, so code that only holds an IClanLogMessage can tell which kind of
        /// message it has.
        /// </summary>
        public EClanLogTypes Type => EClanLogTypes.Event;

        public EClanLogEvents EventType { get; private set; }

        public string TargetUserTag { get; private set; }

        public string TargetUserName { get; private set; }

        public ParameterStorage Parameters { get; private set; }

        public EventClanLogMessage(EClanLogEvents eventType, string targetUserTag, string targetUserName)
            : this(eventType, targetUserTag, targetUserName, new ParameterStorage())
        {
        }

        private EventClanLogMessage(EClanLogEvents eventType, string targetUserTag, string targetUserName, ParameterStorage parameters)
        {
            EventType = eventType;
            TargetUserTag = targetUserTag;
            TargetUserName = targetUserName;
            Parameters = parameters;
        }

        public class Serializer : ISerializer<EventClanLogMessage>
        {
            /// <summary>
            /// The parameter serializer is created once per message serializer and reused for every
            /// message.
            /// </summary>
            private readonly ISerializer<ParameterStorage> parameterSerializer = new ParameterStorage.Serializer();

            /// <summary>
            /// Event type as Int32, target tag, target name, then the parameters; the read order
            /// must match.
            /// </summary>
            public void Serialize(BinaryWriter writer, EventClanLogMessage value)
            {
                writer.Write((int)value.EventType);
                // BinaryWriter cannot write a null string, so null tags and names are written as
                // empty strings. After a round trip they come back as empty strings, not null.
                writer.Write(value.TargetUserTag ?? string.Empty);
                writer.Write(value.TargetUserName ?? string.Empty);
                parameterSerializer.Serialize(writer, value.Parameters);
            }

            public EventClanLogMessage Deserialize(BinaryReader reader)
            {
                // Read as Int32 to match the int width written in Serialize.
                EClanLogEvents eventType = (EClanLogEvents)reader.ReadInt32();
                string targetUserTag = reader.ReadString();
                string targetUserName = reader.ReadString();
                // The parameters are last in the stream, so they are read after both strings.
                ParameterStorage parameters = parameterSerializer.Deserialize(reader);
                return new EventClanLogMessage(eventType, targetUserTag, targetUserName, parameters);
            }
        }
    }
}
