/*
 * Signal that publishes a new EConnectionState value to its listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals
{
    public class ConnectionStateUpdatedSignal : Signal<EConnectionState>
    {
    }
}
