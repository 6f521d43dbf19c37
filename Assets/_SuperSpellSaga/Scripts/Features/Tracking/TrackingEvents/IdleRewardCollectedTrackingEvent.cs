/*
 * On idle-reward collection, a plain "CollectedIdleReward" record is always sent first. A
 * currency-earned event with category "free_spellbook" follows only when the package is of type
 * IdleReward and a reward exists.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class IdleRewardCollectedTrackingEvent : ABaseTrackingEvent<IShopPackage, Reward>
	{
		public override void OnEventReceived(IShopPackage idleRewardDefinition, Reward reward)
		{
			var trackingData = new TrackingData { TrackingName = "CollectedIdleReward" };

			Send(trackingData);

			SendCurrencyEarnedEvent(idleRewardDefinition, reward);
		}

		private void SendCurrencyEarnedEvent(IShopPackage shopPackage, Reward reward)
		{
            // Packages of other types and a null reward stop here, after the plain record has
            // already been sent.
            if (shopPackage.TypeContext.Type != EShopPackageType.IdleReward)
                return;
            
            if (reward == null)
				return;

            // The origin id is the package's IdTypeContext turned into a string.
            var originId = shopPackage.GetType<IdTypeContext>().ToString();
            var category = "free_spellbook";
            var currencyEarnedTrackingEvent = new CurrencyEarnedTrackingEvent(originId, category, reward);
			currencyEarnedTrackingEvent.Send();
        }
	}
}
