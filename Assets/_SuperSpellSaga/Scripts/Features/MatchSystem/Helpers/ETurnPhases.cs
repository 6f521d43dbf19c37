/*
 * Hook points before, at and after turn start and turn end.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers
{
    public enum ETurnPhases
    {
        PreTurnStart,

        TurnStart,

        PostTurnStart,

        PreTurnEnd,

        TurnEnd,

        PostTurnEnd,
    }
}
