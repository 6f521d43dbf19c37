/*
 * Reports a verified in-app purchase as one PurchasedInAppVerified record. The transaction id and
 * tracking price come from the verification result, and the price and currency come from the store
 * product. The store name comes from the shop service rather than from any purchase data.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using UnityEngine.Purchasing;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class PurchasedInAppVerifiedTrackingEvent : ABaseTrackingEvent<IAPResult, Product, IIAPPackage, bool>
    {
        #region Protected methods

        public override void OnEventReceived(IAPResult iapResult, Product product, IIAPPackage shopPackage, bool isTestPayment)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "PurchasedInAppVerified"
            };

            trackingData.Attributes.Add("ProductId", shopPackage.ProductId);
            trackingData.Attributes.Add("FormattedPrice", shopPackage.DisplayCost);
            trackingData.Attributes.Add("Currency", product.metadata.isoCurrencyCode);
            trackingData.Attributes.Add("TransactionId", iapResult.TransactionId);
            trackingData.Attributes.Add("Store", GlobalContext.GetService<IShopService>().StoreAsString);
            trackingData.Attributes.Add("TrackingCurrency", shopPackage.TrackingCurrency);

            // TestPayment works as a marker: its presence, with an empty value, flags a test
            // purchase, and other purchases omit the key entirely.
            if (isTestPayment)
            {
                trackingData.Attributes.Add("TestPayment", "");
            }

            // Two prices are recorded: the store's localized price and the tracking price from the
            // verification result.
            trackingData.Metrics.Add("Price", (float)((decimal)product.metadata.localizedPrice));
            trackingData.Metrics.Add("TrackingPrice", iapResult.TrackingPrice);

            Send(trackingData);
        }

        #endregion
    }
}
