/*
 * Holds one player's result for a season. Rank, score, top-percent share and the reward-generated
 * flag are kept in obscured value types. A result can be built empty, from a backend result, or as
 * a copy of another.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Entities
{
    public class SeasonResult
    {
        public string SeasonId { get; set; }
        public ObscuredInt Rank;
        public ObscuredInt Score;
        public ObscuredFloat TopXPercent;
        public ObscuredBool Generated;
        public string TopPlayerName { get; set; }

        public SeasonResult() {
        }

        /// <summary>
        /// The backend result does not supply TopPlayerName, so it stays null here until something
        /// sets it afterwards.
        /// </summary>
        public SeasonResult(BackendSeasonResult toParse) {
            SeasonId = toParse.seasonId;
            Rank = toParse.rank;
            Score = toParse.score;
            TopXPercent = toParse.topXPercent;
            Generated = toParse.rewardGenerated;
        }

        public SeasonResult(SeasonResult source) {
            SeasonId = source.SeasonId;
            Rank = source.Rank;
            Score = source.Score;
            TopXPercent = source.TopXPercent;
            Generated = source.Generated;
            TopPlayerName = source.TopPlayerName;
        }
    }
}
