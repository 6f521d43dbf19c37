/*
 * Declares a signal whose dispatches carry a single PlayerId value.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals
{
    public class SavePlayerIdSignal : Signal<PlayerId> { }
}
