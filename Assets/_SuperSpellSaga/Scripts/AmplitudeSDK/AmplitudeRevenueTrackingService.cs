/*
 * Reports verified in-app purchases to Amplitude as revenue. Init registers the object with
 * TrackingService for "PurchasedInAppVerified". Each such event, unless it is a test payment, is
 * logged as quantity one at its TrackingPrice. Currency, store, transaction id and original price
 * are attached as properties.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Purchasing.Entities.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Purchasing.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tracking;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.AmplitudeSDK
{
	internal class AmplitudeRevenueTrackingService : ITrackingService
	{
		public void Init()
		{
			GlobalContext.GetService<TrackingService>().RegisterTrackingService("PurchasedInAppVerified", this);
		}

		public void SendTrackingData(TrackingData trackingData)
		{
			// The presence of the key alone marks a test payment; its value is never read.
			if (trackingData.Attributes.ContainsKey("TestPayment"))
			{
				return;
			}

			Dictionary<string, object> eventProperties = new Dictionary<string, object>();
			eventProperties.Add("Currency", trackingData.Attributes["Currency"]);
			eventProperties.Add("TrackingCurrency", trackingData.Attributes["TrackingCurrency"]);
			eventProperties.Add("Store", trackingData.Attributes["Store"]);
			eventProperties.Add("TransactionId", trackingData.Attributes["TransactionId"]);
			eventProperties.Add("Price", trackingData.Metrics["Price"]);

			Amplitude.Instance.logRevenue(
				trackingData.Attributes["ProductId"], 
				1, 
				trackingData.Metrics["TrackingPrice"], 
				null, 
				null, 
				null, 
				eventProperties
			);
		}
	}
}
