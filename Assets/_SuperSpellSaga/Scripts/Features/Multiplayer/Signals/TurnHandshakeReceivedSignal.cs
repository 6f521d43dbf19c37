/*
 * Signal that hands a TurnHandshakeVO to its listeners and adds no members.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals
{
    public class TurnHandshakeReceivedSignal : Signal<TurnHandshakeVO>
    {
    }
}
