/*
 * Holds one board's score list along with its board type and rank-delta store. Scores stays null
 * until filled, and Clear drops it again so Complete turns false while RankDelta is kept.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class Scoring
    {
        public List<ILeaderboardCellData> Scores;

        public string BoardType;
        
        public RankDeltaScoring RankDelta;

        public Scoring(string boardType)
        {
            Scores = null;

            BoardType = boardType;

            RankDelta = new RankDeltaScoring(boardType);
        }

        public void Clear()
        {
            Scores = null;
        }

        public bool Complete => Scores != null;
    }
}
