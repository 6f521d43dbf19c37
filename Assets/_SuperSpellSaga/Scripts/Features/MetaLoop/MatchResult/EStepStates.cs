/*
 * Values start at 1, so the default value 0 matches no named state.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public enum EStepStates
    {
        Running = 1,

        Finished
    }
}
