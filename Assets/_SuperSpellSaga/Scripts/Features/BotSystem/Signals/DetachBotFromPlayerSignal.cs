/*
 * Declares a signal type whose only payload is the SuperSpellPlayer to detach a bot from.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerInput.Entities.impl;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals
{
  public class DetachBotFromPlayerSignal : Signal<SuperSpellPlayer>
  {
  }
}
