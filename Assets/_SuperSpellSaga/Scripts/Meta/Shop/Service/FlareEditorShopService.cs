/*
 * Editor version of the Flare shop setup: it keeps only local IAP packages whose product id
 * matches a Flare product's store id, copies that product's tracking price, currency and reward
 * onto each match, records the store-to-Flare id mapping, and passes the matches to the base Init.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.Purchasing;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Data.FlareSDK;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.Service
{
	public class FlareEditorShopService : EditorShopService
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FlareEditorShopService));
		
		public string IsoCurrencyCode { get; private set; }

		private Dictionary<string, string> productIdToFlareId;
			
		public FlareEditorShopService()
		{
			// Starts from the currency code stored in PlayerPrefs, or USD when none is stored.
			IsoCurrencyCode = PlayerPrefs.GetString("IsoCurrencyCode", "USD");
			productIdToFlareId = new Dictionary<string, string>();
		}

		public void Init(FlareInAppProducts flareProducts, List<IIAPPackage> packages)
		{
			LOGGER.LogInfo("Init");

			List<IIAPPackage> availablePackages = new List<IIAPPackage>();
			
			foreach (FlareProduct flareProduct in flareProducts.products)
			{
				// Flare products with no matching local package are logged and skipped, so they
				// never reach the base Init.
				IIAPPackage package = packages.Find(package1 => package1.ProductId == flareProduct.storeProductId);
				if (package == null)
				{
					LOGGER.LogWarning("Cannot find Product: {0}", flareProduct.storeProductId);
					continue;
				}
				package.TrackingPrice = flareProduct.trackingAmount;
				package.TrackingCurrency = flareProduct.trackingIsoCurrencyCode;
				package.OverridenReward = flareProduct.GetReward();
				availablePackages.Add(package);
				// Dictionary.Add throws if two Flare products share a store id or if Init runs
				// twice, because the map is never cleared.
				productIdToFlareId.Add(flareProduct.storeProductId, flareProduct.flareProductId);
			}

			Init(availablePackages);
		}
	}
}
