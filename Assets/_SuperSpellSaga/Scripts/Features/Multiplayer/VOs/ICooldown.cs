/*
 * A cooldown with start, update and finish events, the seconds left and a running flag.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public interface ICooldown
    {
        event Action OnStarted;

        event Action<TimeSpan> OnUpdated;

        event Action OnFinished;

        float SecondsLeft { get; }

        bool IsRunning { get; }
    }
}
