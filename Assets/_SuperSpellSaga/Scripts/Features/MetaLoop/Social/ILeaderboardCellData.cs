/*
 * Row data for a leaderboard cell; only Rank and RankDelta are settable.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public interface ILeaderboardCellData
    {
        int Rank { get; set; }

        int RankDelta { get; set; }

        int Score { get; }

        string Tag { get; }

        string Name { get; }

        bool IsSelf { get; }
    }
}
