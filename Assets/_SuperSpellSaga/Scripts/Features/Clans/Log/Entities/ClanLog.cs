/*
 * Keeps at most 50 clan log entries, sorted by sender timestamp, and raises events so listeners
 * can follow additions, removals, updates and clears. Every text entry is wrapped in a
 * CombinedTextLogMessage. A new text joins the entry just before it in time when that entry is
 * text from the same sender tag within three minutes of its newest line; otherwise the text starts
 * a new combined entry. When the list is full, adding first evicts the oldest entry that is not a
 * battle or spell-sharing request; if no entry qualifies, the new entry is added anyway.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class ClanLog
    {
        private const int maxMessageCount = 50;

        private static readonly TimeSpan maxTextMessageDelay = TimeSpan.FromMinutes(3);

        public readonly List<ClanLogMessage> Messages;

        /// <summary>
        /// The bool is true when the added entry did not land last after sorting, meaning at least
        /// one later entry follows it.
        /// </summary>
        public event Action<ClanLogMessage, bool> MessageAddedEvent;

        public event Action<ClanLogMessage> MessageRemovedEvent;

        public event Action ClearedEvent;

        public event Action<int, ClanLogMessage> MessageUpdatedEvent;

        public ClanLog()
        {
            Messages = new List<ClanLogMessage>();
        }

        public void AddMessage(ClanLogMessage message)
        {
            if (message.MessageType == EClanLogTypes.Text)
            {
                ClanLogMessage textMessage = GetRootTextMessage(message);

                if (textMessage == null)
                {
                    var messageSender = new ClanLogMessageSender(message.Sender.Timestamp, message.Sender.Tag,
                        message.Sender.Name);
                    var combinedMessage = new CombinedTextLogMessage(messageSender);

                    combinedMessage.AddMessage(message);

                    // The wrapper copies the text's timestamp and tag and has type Text, so by
                    // Equals it compares equal to the incoming text.
                    message = new ClanLogMessage(messageSender, combinedMessage);
                }
                else
                {
                    CombinedTextLogMessage combinedMessage = textMessage.GetMessage<CombinedTextLogMessage>();

                    // Returns false for a text already merged, in which case no event fires.
                    if (combinedMessage.AddMessage(message))
                    {
                        // The event passes the combined entry that was changed.
                        MessageUpdatedEvent?.Invoke(Messages.IndexOf(textMessage), textMessage);
                    }

                    // A merged text never becomes an entry of its own. The combined entry keeps
                    // its place and the timestamp of its first text.
                    return;
                }
            }

            // Contains relies on ClanLogMessage.Equals, so an entry with the same type, timestamp
            // and sender tag as an existing one is ignored.
            if (!Messages.Contains(message))
            {
                if (Messages.Count >= maxMessageCount)
                {
                    RemoveOldestMessage();
                }

                Messages.Add(message);

                // The whole list is re-sorted after each add. List.Sort is not stable, so entries
                // with equal timestamps may swap places.
                Messages.Sort(SortMessages);

                // Example: with entries at t=10 and t=15, adding one at t=12 puts it at index 1 of
                // 3, so hasNextMessage is true.
                bool hasNextMessage = Messages.IndexOf(message) < Messages.Count - 1;

                MessageAddedEvent?.Invoke(message, hasNextMessage);
            }
        }

        public void UpdateMessage(ClanLogMessage message)
        {
            int index = Messages.IndexOf(message);

            if (index >= 0)
            {
                MessageUpdatedEvent?.Invoke(index, message);
            }
        }

        /// <summary>
        /// Finds the last entry whose timestamp is strictly earlier than the new text, stopping at
        /// the first entry that is not earlier. That entry qualifies only if it is text from the
        /// same tag and the new text comes at most three minutes after its newest line. Example:
        /// newest line at 0:00, new text at 3:00 joins it, new text at 3:01 does not. The cast
        /// holds for text entries added through AddMessage, because they are always wrapped.
        /// </summary>
        private ClanLogMessage GetRootTextMessage(ClanLogMessage message)
        {
            ClanLogMessage rootMessage = null;
            foreach (ClanLogMessage clanLogMessage in Messages)
            {
                if (clanLogMessage.Sender.Timestamp < message.Sender.Timestamp)
                {
                    rootMessage = clanLogMessage;
                }
                else
                {
                    break;
                }
            }

            if (rootMessage?.MessageType == EClanLogTypes.Text && rootMessage.Sender.Tag == message.Sender.Tag)
            {
                CombinedTextLogMessage combinedMessage = rootMessage.GetMessage<CombinedTextLogMessage>();

                if (message.Sender.Timestamp - combinedMessage.LastEntryTimestamp <= maxTextMessageDelay)
                {
                    return rootMessage;
                }
            }

            return null;
        }

        public void RemoveMessage(ClanLogMessage message)
        {
            if (Messages.Remove(message))
            {
                MessageRemovedEvent?.Invoke(message);
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entries still to be checked, and raises one
        /// removal event per match.
        /// </summary>
        public void RemoveMessages(Predicate<ClanLogMessage> predicate)
        {
            for (int i = Messages.Count - 1; i >= 0; i--)
            {
                ClanLogMessage removedMessage = Messages[i];

                if (predicate(removedMessage))
                {
                    Messages.RemoveAt(i);

                    MessageRemovedEvent?.Invoke(removedMessage);
                }
            }
        }

        /// <summary>
        /// Raises one cleared event instead of a removal event per entry.
        /// </summary>
        public void Clear()
        {
            Messages.Clear();

            ClearedEvent?.Invoke();
        }

        private int SortMessages(ClanLogMessage a, ClanLogMessage b)
        {
            return a.Sender.Timestamp.CompareTo(b.Sender.Timestamp);
        }

        /// <summary>
        /// Removes the earliest removable entry in sorted order, then returns at once, since the
        /// foreach cannot continue after the list is modified.
        /// </summary>
        private void RemoveOldestMessage()
        {
            foreach (ClanLogMessage message in Messages)
            {
                if (CanMessageBeRemoved(message))
                {
                    RemoveMessage(message);

                    return;
                }
            }
        }

        /// <summary>
        /// Battle and spell-sharing requests are exempt from eviction.
        /// </summary>
        private bool CanMessageBeRemoved(ClanLogMessage message)
        {
            return message.MessageType != EClanLogTypes.BattleRequest &&
                   message.MessageType != EClanLogTypes.SpellSharingRequest;
        }
    }
}
