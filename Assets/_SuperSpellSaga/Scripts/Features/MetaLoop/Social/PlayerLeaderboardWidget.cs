/*
 * Fills a player leaderboard from a score list. The local player's entry is refreshed or inserted
 * from the cached user, and the list is re-sorted and re-ranked when that happens. Each entry gets
 * a rank delta against the previously saved ranks. The first entries fill the fixed top-rank
 * widgets and the rest go to the scrolling list. The final order is then saved through
 * RankDeltaScoring for the next comparison, and the serialized hallOfFame flag picks which score
 * field is used throughout.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class PlayerLeaderboardWidget : BaseLeaderboardWidget<PlayerLeaderboardCellData, PlayerLeaderboardListCellRenderer>
    {
        [SerializeField] private bool hallOfFame;

        /// <summary>
        /// Null when nothing is selected or when the last selection is not player data.
        /// </summary>
        public PlayerScore GetLastSelectedPlayer()
        {
            var data = GetLastSelected() as PlayerLeaderboardCellData;
            return data?.PlayerScore;
        }

        public override void SetScores(List<ILeaderboardCellData> scoreList, RankDeltaScoring rankDeltaScoring)
        {
            base.SetScores(scoreList, rankDeltaScoring);

            // insert player data and resort the list if not there yet
            if (TryAddSelf(scoreList))
            {
                // Reached whether the player's entry was refreshed or appended, so in both cases
                // the list goes back through SortLocalScores and UpdateRanks, starting at 1.
                SortLocalScores(ref scoreList);
                UpdateRanks(scoreList, 1);
            }

            var cardList = new List<PlayerLeaderboardCellData>();

            int rank = 1;
            foreach (var cellData in scoreList)
            {
                var maxDelta = hallOfFame
                    ? 1080000
                    : 90000;

                UpdateRankDelta(cellData, rankDeltaScoring, rank, maxDelta);

                // Throws InvalidCastException if any entry is not PlayerLeaderboardCellData.
                var playerCellData = (PlayerLeaderboardCellData) cellData;

                // With three top widgets and five scores, ranks 1 to 3 fill topRanks[0..2], and
                // ranks 4 and 5 go to cardList.
                if (topRanks.Length > rank - 1)
                {
                    topRanks[rank - 1].SetData(playerCellData);
                }
                else
                {
                    cardList.Add(playerCellData);
                }
                
                rank++;
            }
            
            SetEntries(cardList);

            // Save needs sorted input, and scoreList is in its final order here.
            rankDeltaScoring.Save(scoreList);

            UpdateTopEntriesVisibility(); // force update so no flickering
            
            GlobalContext.GetSignal<DynamicListEntriesChangedSignal>().Dispatch(Scroller);
        }

        /// <summary>
        /// True when scoreList changed: either the player's entry took the cached score or a new
        /// entry was appended. False when there is no cached user or the player does not qualify.
        /// </summary>
        private bool TryAddSelf(List<ILeaderboardCellData> scoreList)
        {
            var userCache = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User;
            if (userCache == null)
                return false;

            var playerInList = (PlayerLeaderboardCellData) scoreList.Find(x => x.IsSelf);
            if (playerInList != null)
            {
                // only update values locally if updated score is higher than cache value
                UpdateLocalScore(playerInList.PlayerScore, userCache.Score);
                return true;
            }
            
            if (ShouldPlayerBeInList(scoreList, userCache))
            {
                scoreList.Add(CreateEntry(userCache.Score));
                return true;
            }

            return false;
        }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            foreach (var rank in topRanks)
                rank.SetClickCallback(OnEntrySelected);
            
            UpdateTopEntriesVisibility();
        }

        /// <summary>
        /// HallOfFame comes from the widget so that Score reads the same field as the rest of the
        /// board.
        /// </summary>
        private PlayerLeaderboardCellData CreateEntry(PlayerScore playerScore, int rank = 0, int rankDelta = 0)
        {
            var data = new PlayerLeaderboardCellData
            {
                PlayerScore = playerScore,
                Rank = rank,
                RankDelta = rankDelta,
                HallOfFame = hallOfFame
            };

            return data;
        }

        /// <summary>
        /// The last entry is the cut-off, and an empty list admits no one: with the last entry at
        /// 500 and the user at 500 the result is true, so ties get in.
        /// </summary>
        private bool ShouldPlayerBeInList(List<ILeaderboardCellData> playerScoresList, User user)
        {
            if (playerScoresList.Count == 0)
                return false;

            var playerScore = playerScoresList[playerScoresList.Count - 1];
            var userScore = hallOfFame ? user.Score.HallOfFameScore.Value : user.Score.Score.Value;
            return userScore >= playerScore.Score;
        }

        /// <summary>
        /// Copies this board's score field from the cached score whenever the two differ; the other
        /// field is left alone.
        /// </summary>
        private void UpdateLocalScore(PlayerScore localPlayerScore, PlayerScore updatedScore)
        {
            if (hallOfFame)
            {
                if (localPlayerScore.HallOfFameScore.Value != updatedScore.HallOfFameScore.Value)
                {
                    localPlayerScore.HallOfFameScore.Value = updatedScore.HallOfFameScore.Value;
                }
            }
            else
            {
                if (localPlayerScore.Score.Value != updatedScore.Score.Value)
                {
                    localPlayerScore.Score.Value = updatedScore.Score.Value;
                }
            }
        }
    }
}
