/*
 * Keeps the clan log's spell-sharing request entries in step with a list of clan members. Update
 * first copies every SpellSharingRequest entry from the log into messageContainer. It then walks
 * the members, taking each member's entry out of that copy by tag and replacing, refreshing or
 * removing it according to the member's current request. A member who has a request but no entry
 * gets a new one. Entries still left in the copy match no listed member, so they are removed from
 * the log at the end.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Helpers
{
    public class SpellPointRequestObserver
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellPointRequestObserver));

        private readonly ClanLog log;

        /// <summary>
        /// Working copy of the request entries not yet matched to a member. It is separate from
        /// log.Messages, so removing entries from the log during Update does not disturb iteration.
        /// </summary>
        private readonly List<ClanLogMessage> messageContainer;

        public SpellPointRequestObserver(ClanLog log)
        {
            this.log = log;

            messageContainer = new List<ClanLogMessage>();
        }

        public void Update(List<ClanMember> members)
        {
            // Must run first, because GetMessage consumes entries from this copy and the final
            // loop treats whatever remains as entries of absent members.
            CollectMessages();

            foreach (ClanMember member in members)
            {
                ClanLogMessage message = GetMessage(member);

                if (message != null)
                {
                    if (member.SpellPointRequest != null)
                    {
                        SpellPointRequest loggedRequest = message.GetMessage<SpellSharingClanLogMessage>().Request;

                        // Uses the SpellPointRequest != operator. When the request differs, the
                        // old entry is dropped and a new one is built, so the entry carries the
                        // new request and its creation date.
                        if (member.SpellPointRequest != loggedRequest)
                        {
                            log.RemoveMessage(message);
                            AddMessage(member);
                        }
                        else
                        {
                            // The request is unchanged, so the entry stays where it is and
                            // listeners only get an update event for its index.
                            log.UpdateMessage(message);
                        }
                    }
                    else
                    {
                        LOGGER.LogInfo("Request of member {0} removed", member.Tag);

                        log.RemoveMessage(message);
                    }
                }
                else if (member.SpellPointRequest != null)
                {
                    AddMessage(member);
                }
            }

            // Any entry still here matched no member in the list.
            foreach (ClanLogMessage message in messageContainer)
            {
                LOGGER.LogInfo("Removed request of removed member {0}", message.Sender.Tag);

                log.RemoveMessage(message);
            }
        }

        private void AddMessage(ClanMember member)
        {
            var messageData = new SpellSharingClanLogMessage(member, member.SpellPointRequest);
            // The request's creation date becomes the entry timestamp, which is what ClanLog sorts
            // by and compares in Equals.
            var sender = new ClanLogMessageSender(member.SpellPointRequest.CreationDate, member.Tag, member.Name);
            var message = new ClanLogMessage(sender, messageData);

            log.AddMessage(message);

            LOGGER.LogInfo("Added Request of member {0}", member.Tag);
        }

        /// <summary>
        /// Returns the first copied entry whose sender tag equals the member's tag, or null if none
        /// does, and removes that entry from the copy. A second member with the same tag therefore
        /// finds nothing.
        /// </summary>
        private ClanLogMessage GetMessage(ClanMember member)
        {
            ClanLogMessage loggedMessage = null;

            for (int i = 0; i < messageContainer.Count; i++)
            {
                ClanLogMessage message = messageContainer[i];

                if (member.Tag == message.Sender.Tag)
                {
                    loggedMessage = message;

                    messageContainer.RemoveAt(i);

                    break;
                }
            }

            return loggedMessage;
        }

        private void CollectMessages()
        {
            messageContainer.Clear();

            foreach (ClanLogMessage message in log.Messages)
            {
                if (message.MessageType == EClanLogTypes.SpellSharingRequest)
                {
                    messageContainer.Add(message);
                }
            }
        }
    }
}
