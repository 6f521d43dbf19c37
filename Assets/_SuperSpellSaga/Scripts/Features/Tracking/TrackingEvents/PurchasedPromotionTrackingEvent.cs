/*
 * Sends a promotion record with action purchase for a bought special offer, naming it by the event
 * id.
 */
using Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class PurchasedPromotionTrackingEvent : ABaseTrackingEvent<SpecialOfferEvent>
    {
        #region Protected methods

        public override void OnEventReceived(SpecialOfferEvent gameEvent)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "promotion"
            };

            trackingData.Attributes.Add("action", "purchase");
            trackingData.Attributes.Add("name", gameEvent.Id);

            // Real-money packages report their TrackingPrice as an attribute. Any other package
            // reports its cost amount as the gems_cost metric instead.
            var inAppPackage = gameEvent.ShopPackage as IIAPPackage;
            if (inAppPackage != null)
            {
                trackingData.Attributes.Add("TrackingPrice", inAppPackage.TrackingPrice);
            }
            else
            {
                trackingData.Metrics.Add("gems_cost", gameEvent.ShopPackage.Cost.Amount);
            }

            Send(trackingData);
        }

        #endregion
    }
}
