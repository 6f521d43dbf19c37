/*
 * Holds a player's public match history and one stat entry for each stat definition. It also
 * answers lookups by stat type and match id, and counts stats with a reward ready to collect.
 * Construction reads the stat definitions from the game database model in GlobalContext, so that
 * model must be available by then.
 */
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class PublicProfile
    {
        /// <summary>
        /// Starts empty; the readonly reference can't be replaced, but its contents can change.
        /// </summary>
        public readonly List<MatchData> Matches;

        public readonly List<PlayerStat> Stats;

        public readonly bool IsLocalPlayer;

        public string Tag { get; set; }

        public long CreatedAtTimestamp { get; set; }

        public PublicProfile(bool isLocalPlayer)
        {
            IsLocalPlayer = isLocalPlayer;

            List<PlayerStatDefinition> statDefinitions = GlobalContext.GetModel<GameDatabaseModel>().Database.AchievementDatabase.PlayerStats;

            Matches = new List<MatchData>();

            // One PlayerStat for each definition, in the database's order.
            Stats = new List<PlayerStat>(statDefinitions.Count);

            foreach (PlayerStatDefinition playerStatDefinition in statDefinitions)
            {
                var playerStat = new PlayerStat(playerStatDefinition);
                Stats.Add(playerStat);
            }
        }

        /// <summary>
        /// Returns the first stat of the given type, or null when no stat has that type.
        /// </summary>
        public PlayerStat GetStat(EPlayerStatTypes type)
        {
            foreach (PlayerStat stat in Stats)
            {
                if (stat.Type == type)
                {
                    return stat;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search by id that returns the first match, or null.
        /// </summary>
        public MatchData GetMatch(string matchId)
        {
            foreach (MatchData match in Matches)
            {
                if (match.Id == matchId)
                {
                    return match;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts the stats whose IsRewardCollectable is true, which is zero when no rewards are
        /// waiting.
        /// </summary>
        public int GetCollectableAchievementCount()
        {
            var count = 0;

            foreach (PlayerStat stat in Stats)
            {
                if (stat.IsRewardCollectable)
                {
                    count++;
                }
            }

            return count;
        }
    }
}
