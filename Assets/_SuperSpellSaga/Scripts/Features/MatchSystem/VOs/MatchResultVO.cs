/*
 * Holds a match outcome: the winner, loser, draw flag and game mode are fixed at construction,
 * while the replay data and Elo change can be set later.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs
{
    public class MatchResultVO
    {
        public readonly SuperSpellPlayer Winner;
        public readonly SuperSpellPlayer Loser;
        public readonly bool IsDraw;
        public readonly IGameMode GameMode;
        public MatchData ReplayData { get; set; }
        public int EloChange { get; set; }

        /// <summary>
        /// On a draw, DefaultMatchResultCreator passes null for both the winner and the loser.
        /// </summary>
        public MatchResultVO(SuperSpellPlayer winner, SuperSpellPlayer loser, bool isDraw, IGameMode gameMode)
        {
            IsDraw = isDraw;
            Winner = winner; 
            Loser = loser;
            GameMode = gameMode;
            // EloChange starts at 0 until a caller assigns a value.
            EloChange = 0; 
        }
    }
}
