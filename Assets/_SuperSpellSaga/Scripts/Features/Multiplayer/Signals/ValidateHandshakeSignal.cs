/*
 * Signal carrying an ObscuredInt, which the handshake command dispatches with the handshake's
 * turn.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals
{
    public class ValidateHandshakeSignal : Signal<ObscuredInt>
    {
    }
}
