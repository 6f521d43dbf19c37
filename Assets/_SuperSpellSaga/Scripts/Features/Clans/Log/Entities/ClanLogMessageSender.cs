/*
 * Sender data for a log entry: a timestamp that ClanLog uses for ordering and merging, a tag used
 * for matching and equality, and a name.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities
{
    public class ClanLogMessageSender
    {
        public DateTime Timestamp { get; private set; }

        public string Tag { get; private set; }

        public string Name { get; private set; }

        public ClanLogMessageSender(DateTime timestamp, string tag, string name)
        {
            Timestamp = timestamp;
            Tag = tag;
            Name = name;
        }
    }
}
