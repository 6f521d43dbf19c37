/*
 * Declares a signal type whose single payload is an ObscuredBool pause flag.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals
{
  public class PauseBotsSignal : Signal<ObscuredBool>
  {
  }
}
