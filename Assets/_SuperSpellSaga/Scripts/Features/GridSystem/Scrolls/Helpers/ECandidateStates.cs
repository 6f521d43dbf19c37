/*
 * Candidate flag with None as -1, so the default value 0 means IsNoCandidate, not None.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers
{
    public enum ECandidateStates
    {
        None          = -1,
        IsNoCandidate = 0,
        IsCandidate   = 1
    }
}
