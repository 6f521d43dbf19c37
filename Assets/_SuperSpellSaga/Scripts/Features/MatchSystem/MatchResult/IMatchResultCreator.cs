/*
 * Builds a MatchResultVO for a match from the game mode it was played in.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MatchResult
{
    public interface IMatchResultCreator
    {
        MatchResultVO CreateMatchResult(IGameMode gameMode);
    }
}
