/*
 * Leaderboard row data wrapping a PlayerScore. Score reads the hall-of-fame value when HallOfFame
 * is set and the regular score otherwise. Tag, Name and IsSelf come straight from the PlayerScore,
 * and Rank and RankDelta are stored here.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class PlayerLeaderboardCellData : ALeaderboardCellData, ILeaderboardCellData
    {
        public PlayerScore PlayerScore { get; set; }
        public bool HallOfFame { get; set; }

        public override int Rank { get; set; }

        public override int RankDelta { get; set; }

        public override int Score => HallOfFame ? PlayerScore.HallOfFameScore.Value : PlayerScore.Score.Value;

        public override string Tag => PlayerScore.Tag;

        public override string Name => PlayerScore.Name.Value;

        public override bool IsSelf => PlayerScore.IsLocalPlayer;
    }
}
