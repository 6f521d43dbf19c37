/*
 * Parameterless signal type for disconnection from Photon.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals
{
    public class DisconnectedFromPhotonSignal : Signal
    {
    }
}
