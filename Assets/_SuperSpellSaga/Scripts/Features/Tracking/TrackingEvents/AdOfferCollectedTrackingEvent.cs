/*
 * Handles a collected ad offer in two steps. A currency_earned record is sent only when the
 * package's context is an ad-offer context whose offer has a reward, with that offer reward's Id
 * as source. The reward is then handed to the hero-key tracking in every case.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class AdOfferCollectedTrackingEvent : ABaseTrackingEvent<IShopPackage, Reward>
	{
		public override void OnEventReceived(IShopPackage adOffer, Reward reward)
		{
			if (adOffer.Context is AdOfferShopPackageContext adOfferShopPackageContext && adOfferShopPackageContext.Offer.Reward != null)
			{
				CurrencyEarnedTrackingEvent currencyEarnedTrackingEvent = new CurrencyEarnedTrackingEvent(adOfferShopPackageContext.Offer.Reward.Id.ToString(), "ad_offer", reward);
				currencyEarnedTrackingEvent.Send();
			}
			SendKeysReceivedTrackingEvent(reward);
		}

		private void SendKeysReceivedTrackingEvent(Reward rewardResult)
		{
			KeysCollectedTrackingEvent keysCollectedTrackingEvent = new KeysCollectedTrackingEvent();
			keysCollectedTrackingEvent.SendHeroKeyEarnedEvent("ads", rewardResult);
		}
	}
}
