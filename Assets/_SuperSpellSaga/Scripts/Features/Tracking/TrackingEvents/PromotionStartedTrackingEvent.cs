/*
 * Sends a promotion record with action display when a special offer event arrives, and ignores any
 * other GalbezoEvent. The record carries the event id as its name and, for in-app purchase
 * packages only, their tracking price.
 */
using Assets._SuperSpellSaga.Scripts.Features.Events;
using Assets._SuperSpellSaga.Scripts.Features.Events.ReplaceOffer;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class PromotionStartedTrackingEvent : ABaseTrackingEvent<GalbezoEvent>
    {
        #region Protected methods

        public override void OnEventReceived(GalbezoEvent gameEvent)
        {
            var offerEvent = gameEvent as SpecialOfferEvent;

            if (offerEvent == null)
            {
                return;
            }

            // The as cast yields null for packages that are not in-app purchases. That only drops
            // the TrackingPrice attribute, not the whole record.
            var inAppPackage = offerEvent.ShopPackage as InAppPurchaseDefinition;

            var trackingData = new TrackingData
            {
                TrackingName = "promotion"
            };

            trackingData.Attributes.Add("action", "display");
            trackingData.Attributes.Add("name", gameEvent.Id);

            if (inAppPackage != null)
            {
                trackingData.Attributes.Add("TrackingPrice", inAppPackage.TrackingPrice);
            }

            Send(trackingData);
        }

        #endregion
    }
}
