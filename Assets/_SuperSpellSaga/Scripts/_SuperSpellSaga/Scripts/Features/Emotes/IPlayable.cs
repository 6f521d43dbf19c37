/*
 * Contract for something that plays, stops and signals when playing finishes.
 */
using UnityUtilities.Communication.Signals.api;

namespace _SuperSpellSaga.Scripts.Features.Emotes
{
  public interface IPlayable
  {
    ISignal OnPlayingFinishedSignal { get; }
    bool IsPlaying { get; }
    void Stop();
    void Play();
  }
}
