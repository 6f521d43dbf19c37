/*
 * An immutable snapshot of one friend's status: the tag, the new and previous status, and an
 * optional message. The chat model's GetOnlineStatus provides it, and ChatService sends it through
 * FriendOnlineStatusChangedSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.VOs
{
    public class FriendOnlineStatusVo
    {
        public readonly string friendTag;
        public readonly EPlayerStatus status;
        public readonly EPlayerStatus oldStatus;
        public readonly string statusMessage;

        public FriendOnlineStatusVo(string friendTag, EPlayerStatus status, EPlayerStatus oldStatus,
            string statusMessage)
        {
            this.friendTag = friendTag;
            this.status = status;
            this.oldStatus = oldStatus;
            this.statusMessage = statusMessage;
        }
    }
}
