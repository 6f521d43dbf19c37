/*
 * A signal type that carries a single string payload to its listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals
{
    public class RequestingLoginSignal : Signal<string> { }
}
