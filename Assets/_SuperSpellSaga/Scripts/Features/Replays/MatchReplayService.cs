/*
 * Holds the match recorder, which stays null unless the game mode records replays.
 */
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays
{
    public class MatchReplayService : IService
    {
        public MatchRecorder MatchRecoder { get; set; }
    }
}
