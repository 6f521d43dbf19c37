/*
 * Reports a completed in-app purchase as two records. The first, PurchasedInApp, holds product,
 * price, currency, transaction, store and payload details plus a Price metric. The second,
 * shop_purchase, carries the item id with the same transaction, store and payload values, and it
 * is skipped when no shop package is given.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class PurchasedInAppTrackingEvent : ABaseTrackingEvent<IAPData, Product, IIAPPackage>
    {
        #region Protected methods

        public override void OnEventReceived(IAPData iapData, Product product, IIAPPackage shopPackage)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "PurchasedInApp"
            };

            trackingData.Attributes.Add("ProductId", shopPackage.ProductId);
            trackingData.Attributes.Add("FormattedPrice", shopPackage.DisplayCost);
            trackingData.Attributes.Add("Currency", product.metadata.isoCurrencyCode);
            trackingData.Attributes.Add("TransactionId", product.transactionID);
            trackingData.Attributes.Add("Store", iapData.Store);
            trackingData.Attributes.Add("Payload", iapData.Payload);
            // The localized price goes through decimal to float because metrics hold floats. For
            // example, 4.99 becomes roughly 4.99f, and the last digits may round.
            trackingData.Metrics.Add("Price", (float)((decimal)product.metadata.localizedPrice));

            Send(trackingData);

            SendPurchaseShop(iapData, product, shopPackage);
        }

        private void SendPurchaseShop(IAPData iapData, Product product, IIAPPackage shopPackage)
        {
            // Without a package there is no item_id to report, so no shop_purchase record is sent.
            if (shopPackage == null)
            {
                return;
            }

            var trackingData = new TrackingData
            {
                TrackingName = "shop_purchase",
                Attributes = new Dictionary<string, string>()
            };

            trackingData.Attributes.Add("item_id", shopPackage.ProductId);
            trackingData.Attributes.Add("action", "purchased");
            trackingData.Attributes.Add("TransactionId", product.transactionID);
            trackingData.Attributes.Add("Store", iapData.Store);
            trackingData.Attributes.Add("Payload", iapData.Payload);

            Send(trackingData);
        }
        #endregion
    }
}
