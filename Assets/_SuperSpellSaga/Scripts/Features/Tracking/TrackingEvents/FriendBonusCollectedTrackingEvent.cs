/*
 * Forwards a collected friend-bonus Reward as a currency-earned event with "friend_chest" as both
 * origin id and category; no other record is sent.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class FriendBonusCollectedTrackingEvent : ABaseTrackingEvent<Reward>
	{
		public override void OnEventReceived(Reward reward)
		{
			var currencyEarnedTrackingEvent = new CurrencyEarnedTrackingEvent("friend_chest", "friend_chest", reward);
			currencyEarnedTrackingEvent.Send();
        }
	}
}
