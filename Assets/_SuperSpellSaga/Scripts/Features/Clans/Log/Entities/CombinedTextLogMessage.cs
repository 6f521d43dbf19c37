/*
 * Payload that merges text entries from one sender into a single text, keeping those entries
 * sorted by timestamp. Each accepted add rebuilds Message as every line followed by a newline, and
 * takes MemberLevel from the newest line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class CombinedTextLogMessage : ITextClanLogMessage
    {
        public readonly ClanLogMessageSender Sender;

        private readonly List<ClanLogMessage> messages;

        public EClanLogTypes Type => EClanLogTypes.Text;

        public int MemberLevel { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// Returns the newest merged line's time, or the sender timestamp while nothing is merged;
        /// ClanLog measures its three-minute merge window from this value.
        /// </summary>
        public DateTime LastEntryTimestamp
        {
            get
            {
                if (messages.Count > 0)
                {
                    return messages[messages.Count - 1].Sender.Timestamp;
                }
                return Sender.Timestamp;
            }
        }


        public CombinedTextLogMessage(ClanLogMessageSender sender)
        {
            Sender = sender;
            Message = string.Empty;
            MemberLevel = 0;

            messages = new List<ClanLogMessage>();
        }

        public bool AddMessage(ClanLogMessage message)
        {
            // Rejects, with false, duplicates by ClanLogMessage.Equals and non-text entries. An
            // accepted entry must carry a TextClanLogMessage payload, or the casts below throw.
            if (!messages.Contains(message) && message.MessageType == EClanLogTypes.Text)
            {
                messages.Add(message);

                messages.Sort(SortSubMessages);

                TextClanLogMessage textMessage = message.GetMessage<TextClanLogMessage>();
                // The capacity is only a starting size; the builder grows as it needs.
                var stringBuilder = new StringBuilder(Message.Length + textMessage.Message.Length);

                foreach (ClanLogMessage clanLogMessage in messages)
                {
                    TextClanLogMessage sortedMessage = clanLogMessage.GetMessage<TextClanLogMessage>();

                    stringBuilder.Append(sortedMessage.Message);
                    stringBuilder.Append('\n');

                    // Overwritten on each pass, so it ends as the level of the latest line; for
                    // example, lines at level 3 then level 5 leave 5.
                    MemberLevel = sortedMessage.MemberLevel;
                }

                Message = stringBuilder.ToString();

                return true;
            }

            return false;
        }

        private int SortSubMessages(ClanLogMessage x, ClanLogMessage y)
        {
            return x.Sender.Timestamp.CompareTo(y.Sender.Timestamp);
        }
    }
}
