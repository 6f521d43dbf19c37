/*
 * Sends a "shop_purchase" record with action "server_request_failed" when an in-app purchase
 * fails. The record adds the product id, transaction id, store, payload and an error text chosen
 * by the type of the exception.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Network;
using System;
using UnityEngine.Purchasing;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class FailedIAPTrackingEvent : ABaseTrackingEvent<Exception, IAPData, Product, IIAPPackage>
	{
		public override void OnEventReceived(Exception ex, IAPData data, Product product, IIAPPackage package)
		{
			// Without a package there is no item id, so nothing is sent.
			if (package == null)
				return;

			var shopData = new TrackingData { TrackingName = "shop_purchase" };

			// A fresh dictionary replaces any existing attributes, so only the entries added below
			// are sent.
			shopData.Attributes = new System.Collections.Generic.Dictionary<string, string>();
			shopData.Attributes.Add("item_id", package.ProductId);
			shopData.Attributes.Add("action", "server_request_failed");
			
			shopData.Attributes.Add("TransactionId", product.transactionID);
			shopData.Attributes.Add("Store", data.Store);
			shopData.Attributes.Add("Payload", data.Payload);
		  
			// The error text depends on the case. A null exception gets a fixed note. A
			// BackendException wrapping an ArgumentNullException for "ipAddresses" gets the
			// InvalidIpAdress code, and any other BackendException gets its backend error code.
			// All other exceptions give their message. A BackendException wrapping an
			// ArgumentNullException for some other parameter adds no error attribute.
			if (ex == null)
			{
			    shopData.Attributes.Add("error", "Exception is null");
            }
			else if (ex is BackendException backend)
			{
			    if (backend.InnerException is ArgumentNullException argumentNullException)
			    {
                    if (argumentNullException.ParamName == "ipAddresses")
					{
	                    shopData.Attributes.Add("error", ErrorCodes.InvalidIpAdress.ToString());
                    }
			    }
			    else
			    {
	                shopData.Attributes.Add("error", backend.BackendErrorCode.ToString());
                }
			}
			else
			{
                shopData.Attributes.Add("error", ex.Message);
            }

			Send(shopData);
		}
	}
}
