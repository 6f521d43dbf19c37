/*
 * Carries a FriendOnlineStatusVo; ChatService dispatches one per tag in UpdateFriends.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Signals
{
    public class FriendOnlineStatusChangedSignal : Signal<FriendOnlineStatusVo>
    {
    }
}
