/*
 * Lifecycle state of a match: not started, running, paused or finished.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers
{
    public enum EMatchStates
    {
        NotStarted,

        Running,

        Paused,

        FInished,
    }
}
