/*
 * Phases of a match, numbered in declaration order from UNDEFINED at 0 through the setup and
 * PHASE_-prefixed steps to GAME_OVER at 13.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers
{
    public enum EMatchPhases
    {
        UNDEFINED,

        PREPARING,

        CONNECTING,

        SEARCH_FOR_GAME,

        WAIT_FOR_START,

        STARTED,

        PHASE_NEWTURN,

        PHASE_HANDSHAKE,

        PHASE_PLAYER_STARTNEWTURN,

        PHASE_REFILL_GRID,

        PHASE_WAIT_FOR_INPUT,

        PHASE_EXECUTE_TICKS,

        GAME_ENDING,

        GAME_OVER
    }
}
