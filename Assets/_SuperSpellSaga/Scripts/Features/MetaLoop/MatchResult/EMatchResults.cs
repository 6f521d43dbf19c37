/*
 * Match outcome: Victory at 0, Draw at 1, Defeat at 2.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public enum EMatchResults
    {
        Victory,

        Draw,

        Defeat
    }
}
