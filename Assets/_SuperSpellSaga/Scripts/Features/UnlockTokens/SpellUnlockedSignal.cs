/*
 * Declares a signal whose payload is a SpellVO together with an int.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.UnlockTokens {
  using Features.SpellSystem.VOs;
  using UnityUtilities.Communication.Signals.impl;

  public class SpellUnlockedSignal : Signal<SpellVO, int> {

  }
}
