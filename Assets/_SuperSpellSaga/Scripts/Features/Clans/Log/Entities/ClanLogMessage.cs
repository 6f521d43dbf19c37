/*
 * Log entry pairing a sender with a typed payload. The entry's type is read from the payload.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class ClanLogMessage : IEquatable<ClanLogMessage>
    {
        public EClanLogTypes MessageType => Message.Type;

        public ClanLogMessageSender Sender { get; private set; }

        public IClanLogMessage Message { get; private set; }

        public ClanLogMessage(ClanLogMessageSender sender, IClanLogMessage message)
        {
            Sender = sender;
            Message = message;
        }

        /// <summary>
        /// Direct cast, which throws InvalidCastException when the payload is not a T.
        /// </summary>
        public T GetMessage<T>() where T : IClanLogMessage
        {
            return (T) Message;
        }

        /// <summary>
        /// Ignores the payload and the sender name: two entries are equal when their type, sender
        /// timestamp and sender tag match.
        /// </summary>
        public bool Equals(ClanLogMessage other)
        {
            return other != null && MessageType == other.MessageType && Sender.Timestamp == other.Sender.Timestamp &&
                   Sender.Tag == other.Sender.Tag;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ClanLogMessage);
        }
    }
}
