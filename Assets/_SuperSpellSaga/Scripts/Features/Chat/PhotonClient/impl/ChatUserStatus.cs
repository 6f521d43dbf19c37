/*
 * An immutable pair of a user's status code and optional status message, replaced as a whole on
 * each change.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.impl
{
	public class ChatUserStatus
	{
		public int Code { get; private set; }

		public object Message { get; private set; }

		public ChatUserStatus(int code, object message)
		{
			Code = code;
			Message = message;
		}
	}
}
