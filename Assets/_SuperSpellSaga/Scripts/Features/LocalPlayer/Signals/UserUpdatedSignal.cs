/*
 * Declares a signal carrying a User; PlayerProfileUpdateNotifier listens for it to raise
 * UpdateEvent.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals
{
    public class UserUpdatedSignal : Signal<User> { }
}
