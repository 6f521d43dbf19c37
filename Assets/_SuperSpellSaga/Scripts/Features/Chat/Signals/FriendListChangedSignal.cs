/*
 * An argument-free signal that ChatService raises after a friend is added or removed.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Signals
{
    public class FriendListChangedSignal : Signal
    {
    }
}
