/*
 * Subscription lifecycle of a chat channel, with Unsubscribed as 0.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.Enums
{
    public enum EChannelState
    {
        Unsubscribed = 0,
        Subscribing = 1,
        Subscribed = 2,
        Unsubscribing = 3
    }
}
