/*
 * Extends a shop package with app-store purchase data: a display price, a product id with
 * per-store overrides, the Unity IAP product type, and tracking price and currency strings.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {
	[CreateAssetMenu(fileName = "IAPDefinition", menuName = "SuperSpellSaga/Shop/IAP - Definition")]
	public class InAppPurchaseDefinition : ShopPackageDefinition {

		[FormerlySerializedAs("cost")]
		[SerializeField] private string price;
		[SerializeField] private string productId = "";
		[SerializeField] private List<StoreProductIdPair> productIdOverrides;
		[SerializeField] private ProductType productType;
		[SerializeField] private string trackingPrice = "7.77";
		[SerializeField] private string trackingCurrency = "EUR";
		[SerializeField] private Rect iconOffset;
		[SerializeField] private bool showPreview;

		public string ProductId {
			get {
				// The store is fixed here, so this getter never reads overrides for other
				// EAppStore values. The setter changes only the base id, which an existing Google
				// Play override still hides.
				EAppStore store = EAppStore.GooglePlayStore; 
				StoreProductIdPair tempPair = productIdOverrides.Find(pair => pair.Store == store);
				if (tempPair != null) return tempPair.ProductId;
				
				return productId;
			}
			set { productId = value; }
		}

		public List<StoreProductIdPair> ProductIdOverrides => productIdOverrides;
		/// <summary>
		/// Auto-property without a serialized backing field, so Unity does not save it and it holds
		/// only values assigned at runtime.
		/// </summary>
		public RewardDefinition OverridenReward { get; set; }

		public string DisplayCost {
			get { return price; }
			set { price = value; }
		}
		public string TrackingPrice {
			get { return trackingPrice; }
			set { trackingPrice = value; }
		}
		public string TrackingCurrency {
			get { return trackingCurrency; }
			set { trackingCurrency = value; }
		}
		public ProductType ProductType => productType;
		public bool ShowPreview => showPreview;
	}
}
