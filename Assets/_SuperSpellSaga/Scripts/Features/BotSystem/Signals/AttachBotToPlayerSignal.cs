/*
 * Declares a signal type with no members of its own, whose payload pairs a SuperSpellPlayer with
 * the BotDefinition to attach.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities.impl;
using Assets._SuperSpellSaga.Scripts.Features.PlayerInput.Entities.impl;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals
{
  public class AttachBotToPlayerSignal : Signal<SuperSpellPlayer, BotDefinition>
  {
  }
}
