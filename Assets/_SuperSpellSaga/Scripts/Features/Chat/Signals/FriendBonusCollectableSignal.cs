/*
 * An argument-free signal that FriendBonusService raises when the bonus becomes collectable.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Signals
{
    public class FriendBonusCollectableSignal : Signal
    {
    }
}
