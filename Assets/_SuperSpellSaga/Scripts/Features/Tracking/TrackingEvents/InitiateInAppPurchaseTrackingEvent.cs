/*
 * Sends a "shop_purchase" record with action "initiate" and the package's product id when an
 * in-app purchase starts. A null package sends nothing.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Shop;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class InitiateInAppPurchaseTrackingEvent : ABaseTrackingEvent<IIAPPackage>
	{
		public override void OnEventReceived(IIAPPackage shopPackage)
		{
			if (shopPackage == null)
				return;
            
			var shopData = new TrackingData { TrackingName = "shop_purchase" };

			// Replaces any existing attributes with a new dictionary before the two entries are
			// added.
			shopData.Attributes = new System.Collections.Generic.Dictionary<string, string>();
			shopData.Attributes.Add("item_id", shopPackage.ProductId);
			shopData.Attributes.Add("action", "initiate");
        
            Send(shopData);
		}
	}
}
