/*
 * Checks that one player stat of a given type changed by exactly the expected score and level
 * amounts between two profile snapshots.
 */
using System;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerProfileUpdating.Deltas
{
    public class PlayerStatDelta : IPlayerProfileDelta
    {
        private readonly EPlayerStatTypes type;
        private readonly int score;
        private readonly int level;

        public PlayerStatDelta(EPlayerStatTypes type, int score, int level)
        {
            this.type = type;
            this.score = score;
            this.level = level;
        }

        public bool Validate(PlayerProfileSnapshot previousProfile, PlayerProfileSnapshot newProfile)
        {
            PlayerStatSnapshot oldStat = previousProfile.PublicProfile.PlayerStats.Find(stat => stat.Type == type);
            PlayerStatSnapshot newStat = newProfile.PublicProfile.PlayerStats.Find(stat => stat.Type == type);
            // A stat missing from either snapshot fails the check rather than counting as zero.
            if (oldStat == null || newStat == null)
            {
                return false;
            }
            int actualScoreDelta = newStat.Score - oldStat.Score;
            int actualLevelDelta = newStat.Level - oldStat.Level;
            // Both must match: old score 40 level 2 and new score 70 level 3 pass only for score
            // 30 and level 1.
            return actualScoreDelta == score && actualLevelDelta == level;
        }
    }
}
