/*
 * Receives the Loader it should set itself up with.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro
{
    public interface IMatchLoader
    {
        void SetupLoader(Loader loader);
    }
}
