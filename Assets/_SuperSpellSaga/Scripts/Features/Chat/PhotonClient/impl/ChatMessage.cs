/*
 * An immutable record of one received chat message: the channel it arrived on, its sender and its
 * payload.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.impl
{
	public class ChatMessage
	{
		public readonly string ChannelName;
		public readonly string Sender;
		public readonly object Message;

		public ChatMessage(string channelName, string sender, object message)
		{
			ChannelName = channelName;
			Sender = sender;
			Message = message;
		}
	}
}
