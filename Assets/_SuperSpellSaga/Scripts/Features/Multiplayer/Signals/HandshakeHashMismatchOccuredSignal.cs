/*
 * Signal that publishes a HashcodeMismatch value to its listeners and adds no members.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals
{
    public class HandshakeHashMismatchOccuredSignal : Signal<HashcodeMismatch>
    {
    }
}
