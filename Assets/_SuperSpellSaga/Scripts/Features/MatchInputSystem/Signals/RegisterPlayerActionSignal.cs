/*
 * A signal type whose dispatch carries one IAction.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals
{
    public class RegisterPlayerActionSignal : Signal<IAction>
    {
    }
}
