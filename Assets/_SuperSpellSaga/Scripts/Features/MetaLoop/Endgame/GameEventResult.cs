/*
 * Copies the winner's name and score from a backend event result into read-only properties.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame
{
    public class GameEventResult
    {
        public string WinnerName { get; private set; }
        public int WinnerScore { get; private set; }
        
        public GameEventResult(BackendEventResult backendResult)
        {
            WinnerName = backendResult.winnerName;
            WinnerScore = backendResult.winnerScore;
        }
    }
}
