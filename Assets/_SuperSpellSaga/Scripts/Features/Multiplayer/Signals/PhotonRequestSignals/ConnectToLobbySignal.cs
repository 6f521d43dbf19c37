/*
 * Parameterless signal, so dispatching it passes no data to its listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals.PhotonRequestSignals
{
    public class ConnectToLobbySignal : Signal
    {
    }
}
