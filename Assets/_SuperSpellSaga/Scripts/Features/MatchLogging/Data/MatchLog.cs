/*
 * Plain data for a recorded match: a version string, the players with their seeds, and event
 * entries, each marked with a tick, a player index and a randomizer usage count.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Data
{
    public class MatchLog
    {
        public string Version { get; private set; }

        /// <summary>
        /// The list references are readonly, but callers such as the deserializer fill in their
        /// contents.
        /// </summary>
        public readonly List<MatchLogPlayer> Players;
        public readonly List<MatchLogEntry> Events;

        public MatchLog(string version)
        {
            Version = version;
            Players = new List<MatchLogPlayer>();
            Events = new List<MatchLogEntry>();
        }
    }

    public class MatchLogEntry
    {
        public int Tick;
        public int PlayerIndex;
        public int RandomizerUsage;
        public IMatchLogEvent Event;
    }

    public class MatchLogPlayer
    {
        public string PlayerName;
        public int PlayerIndex;
        public int Seed;
    }
}
