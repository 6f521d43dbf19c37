/*
 * Watches a match between Start and Stop and raises OnViolationDetected, carrying a
 * MatchViolation.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Observers
{
    public interface IMatchObserver
    {
        event Action<MatchViolation> OnViolationDetected;

        void Start();

        void Stop();
    }
}
