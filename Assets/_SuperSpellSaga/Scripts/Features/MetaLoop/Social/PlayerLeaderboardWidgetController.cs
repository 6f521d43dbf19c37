using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    /// <summary>
    /// Loads a player board into its leaderboard widget. Scores already held in the leaderboard
    /// model are shown again without a request unless an update is forced; otherwise the top
    /// players are fetched, the "local" board filtered by the player's country. The
    /// "hallOfFame" board ranks by the hall of fame score.
    /// </summary>
    public class PlayerLeaderboardWidgetController : ALeaderboardWidgetController<PlayerLeaderboardCellData, PlayerLeaderboardListCellRenderer, PlayerLeaderboardWidget>
    {
        public override void RequestLeaderboard(string boardType, bool forceUpdate = false)
        {
            var scoring = GlobalContext.GetModel<LeaderboardModel>().GetOrAddScoring(boardType);
            if (!scoring.RankDelta.Loaded)
            {
                scoring.RankDelta.Load();
            }

            if (scoring.Complete && !forceUpdate)
            {
                SetLeaderboard(scoring);
                return;
            }

            Widget.SetNoEntriesOverlay(false);
            Widget.SetLoadingOverlay(true);

            var country = boardType == "local" ? GlobalContext.GetModel<IGameState>().User.Score.Country : string.Empty;
            GetTopPlayerListBackendRequest.SendRequest(boardType, country, highscoreEntries, false)
                .Then(scores =>
                {
                    if (scores.Count == 0)
                    {
                        ShowEmptyLeaderboard();
                        return;
                    }

                    scoring.Scores = CreateCells(scores, boardType == "hallOfFame");
                    SetLeaderboard(scoring);
                })
                .Catch(exception => ShowEmptyLeaderboard());
        }

        private static List<ILeaderboardCellData> CreateCells(List<PlayerScore> scores, bool hallOfFame)
        {
            var cells = new List<ILeaderboardCellData>(scores.Count);
            for (int i = 0; i < scores.Count; i++)
            {
                cells.Add(new PlayerLeaderboardCellData
                {
                    PlayerScore = scores[i],
                    Rank = i + 1,
                    HallOfFame = hallOfFame
                });
            }

            return cells;
        }
    }
}
