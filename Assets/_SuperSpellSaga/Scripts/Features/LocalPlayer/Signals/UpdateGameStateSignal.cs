/*
 * Declares a signal whose dispatches carry a single EGameStates value.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals
{
    public class UpdateGameStateSignal : Signal<EGameStates> { }
}
