/*
 * Converts clan log messages to and from a binary stream. Each record starts with a sender header
 * (timestamp ticks, tag, name), then the message type as an int32, and the rest of the record goes
 * to a payload serializer chosen by GetSerializer. The format carries no field names. Serialize
 * and Deserialize must therefore write and read fields in exactly the same order.
 */
using System;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using UnityUtilities.Persistence.Serializers.api;
using UnityUtilities.Persistence.Serializers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log
{
    public class ClanLogMessageSerializer : ISerializer<ClanLogMessage>
    {
        /// <summary>
        /// One adapter per message type, built once in the constructor and reused for every call.
        /// Each wraps a concrete payload serializer so it can be stored as
        /// ISerializer&lt;IClanLogMessage&gt;.
        /// </summary>
        private readonly ISerializer<IClanLogMessage> eventSerializer;
        private readonly ISerializer<IClanLogMessage> textSerializer;
        private readonly ISerializer<IClanLogMessage> replaySerializer;
        private readonly ISerializer<IClanLogMessage> deckSerializer;
        private readonly ISerializer<IClanLogMessage> emoteSerializer;

        public ClanLogMessageSerializer()
        {
            eventSerializer = new GenericSerializer<IClanLogMessage, EventClanLogMessage>(new EventClanLogMessage.Serializer());
            textSerializer = new GenericSerializer<IClanLogMessage, TextClanLogMessage>(new TextClanLogMessage.Serializer());
            replaySerializer = new GenericSerializer<IClanLogMessage, ReplayClanLogMessage>(new ReplayClanLogMessage.Serializer());
            deckSerializer = new GenericSerializer<IClanLogMessage, SpellDeckClanLogMessage>(new SpellDeckClanLogMessage.Serializer());
            emoteSerializer = new GenericSerializer<IClanLogMessage, EmoteClanLogMessage>(new EmoteClanLogMessage.Serializer());
        }

        public void Serialize(BinaryWriter writer, ClanLogMessage value)
        {
            // Only the tick count of the timestamp is stored, so the DateTime rebuilt in
            // Deserialize has Kind Unspecified whatever the original Kind was.
            writer.Write(value.Sender.Timestamp.Ticks);
            writer.Write(value.Sender.Tag);
            writer.Write(value.Sender.Name);
            // The type tag must come before the payload because Deserialize needs it to pick the
            // payload serializer before reading any payload bytes.
            writer.Write((int) value.MessageType);

            ISerializer<IClanLogMessage> messageSerializer = GetSerializer(value.MessageType);
            
            messageSerializer.Serialize(writer, value.Message);
        }

        public ClanLogMessage Deserialize(BinaryReader reader)
        {
            // Reads in the same order Serialize wrote: ticks, tag, name, then the int32 type that
            // selects the payload reader.
            DateTime timestamp = new DateTime(reader.ReadInt64());
            string senderTag = reader.ReadString();
            string senderName = reader.ReadString();
            
            ClanLogMessageSender sender = new ClanLogMessageSender(timestamp, senderTag, senderName);

            EClanLogTypes messageType = (EClanLogTypes) reader.ReadInt32();
            
            ISerializer<IClanLogMessage> messageSerializer = GetSerializer(messageType);

            return new ClanLogMessage(sender, messageSerializer.Deserialize(reader));
        }

        /// <summary>
        /// Maps each of the five message types to its adapter. Serialize and Deserialize both use
        /// it, so a type resolves to the same payload format in both directions.
        /// </summary>
        private ISerializer<IClanLogMessage> GetSerializer(EClanLogTypes type)
        {
            switch (type)
            {
                case EClanLogTypes.Event:
                    return eventSerializer;
                case EClanLogTypes.Text:
                    return textSerializer;
                case EClanLogTypes.Replay:
                    return replaySerializer;
                case EClanLogTypes.SpellDeck:
                    return deckSerializer;
                case EClanLogTypes.Emote:
                    return emoteSerializer;
            }
            
            return null;
        }
    }
}
