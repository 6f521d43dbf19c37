/*
 * Handles Unity store purchases that the Flare backend must verify. Init matches Flare products to
 * local IAP packages, copies their tracking price, currency and reward, and does nothing once the
 * base service is initialized. After the store initializes, OnInitialized compares the first
 * package's store currency with the cached code and requests the shop products again when they
 * differ. ProcessPurchase sends the receipt to the backend, can open a rewards dialog that waits
 * on that request, and returns Pending so Unity IAP leaves the transaction open for now.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Data.FlareSDK;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using UnityEngine;
using UnityEngine.Purchasing;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using RSG;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.Service
{
	public class FlareShopService : UnityShopService
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FlareShopService));
		
		public string IsoCurrencyCode { get; private set; }

		private Dictionary<string, string> productIdToFlareId;
		private int initRetryCount = 0;
		private int maxInitRetryCount = 5;
		
		public FlareShopService()
		{
			IsoCurrencyCode = PlayerPrefs.GetString("IsoCurrencyCode", "USD");
			productIdToFlareId = new Dictionary<string, string>();
		}

		public void Init(FlareInAppProducts flareProducts, List<IIAPPackage> packages)
		{
			// Returns early on repeat calls, which would otherwise throw when store ids are added
			// to productIdToFlareId a second time.
			if (IsInitialized == true)
			{
				return;
			}
			
			LOGGER.LogInfo("Init");

			List<IIAPPackage> availablePackages = new List<IIAPPackage>();
			
			foreach (FlareProduct flareProduct in flareProducts.products)
			{
				IIAPPackage package = packages.Find(package1 => package1.ProductId == flareProduct.storeProductId);
				if (package == null)
				{
					LOGGER.LogWarning("Cannot find Product: {0}", flareProduct.storeProductId);
					continue;
				}
				else
				{
					package.TrackingPrice = flareProduct.trackingAmount;
					package.TrackingCurrency = flareProduct.trackingIsoCurrencyCode;
					package.OverridenReward = flareProduct.GetReward();
					availablePackages.Add(package);
					productIdToFlareId.Add(flareProduct.storeProductId, flareProduct.flareProductId);
				}
			}

			Init(availablePackages);
		}

		public void Init(FlareInAppProducts flareProducts)
		{
			if (IsInitialized)
				return;

			// Uses every IAP package known to UnityShopService as a candidate for matching.
			var availablePackages = UnityShopService.GetAllIAPPackages();
			Init(flareProducts, availablePackages);
		}

		public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			base.OnInitialized(controller, extensions);

			// Only the first package is checked, so its store currency is taken for all products;
			// with no packages, the cached code is kept.
			if (AvailablePackages.Count > 0)
			{
				IIAPPackage iapPackage = AvailablePackages[0];
				Product product = controller.products.WithID(iapPackage.ProductId);
				var currentCurrencyCode = product.metadata.isoCurrencyCode;

				// Example: with USD cached and EUR reported by the store, the code becomes EUR and
				// the shop products are requested for EUR; this method does not write the new code
				// to PlayerPrefs.
				if (IsoCurrencyCode != currentCurrencyCode)
				{
					IsoCurrencyCode = currentCurrencyCode;
					
					GetShopProductsBackendRequest.SendRequest<FlareInAppProducts>(StoreAsString, IsoCurrencyCode, false).Done();
				}
			}
		}

		protected override PurchaseProcessingResult ProcessPurchase(IIAPPackage iapPackage, Product product, string receipt)
		{
			// The cast requires the package to be an InAppPurchaseDefinition; any other
			// IIAPPackage throws InvalidCastException.
			InAppPurchaseDefinition iapPackageDefinition = (InAppPurchaseDefinition) iapPackage;
			IAPData iapData = JsonUtility.FromJson<IAPData>(receipt);

			// OnRequestFailed is given to the request for failures; on success the activity
			// indicator is stopped before the verified purchase is handled.
			var requestPromise = BuyFlareProductBackendRequest.SendRequest(
					iapPackage, iapData, product.metadata.isoCurrencyCode,
					false, OnRequestFailed
				)
				.Then(response =>
				{
					GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(this);
					OnProductPurchaseVerified(product, iapData, response);
				});
			
			// When the dialog is shown, it opens before the backend answers, and its RewardPromise
			// resolves with the response's reward or rejects with the request's error.
			bool showReward = RewardHelper.ShouldShowRewardDialog(iapPackageDefinition.Reward);

			if (showReward)
			{
				var rewardPromise = new Promise<Assets._SuperSpellSaga.Scripts.Meta.Rewards.Reward>();
				requestPromise
					.Then(response =>
					{
						rewardPromise.Resolve(response.Reward);
					})
					.Catch(ex =>
					{
						rewardPromise.Reject(ex);
					});
				
				// Stops the indicator as the dialog opens, before any response; the success
				// handler above stops it again.
				GlobalContext.GetService<ActivityIndicatorService>().StopIndicator(this);
				RewardsDialogContext context = new RewardsDialogContext
				{
					IntroSetup = iapPackageDefinition.RewardIntroSetup,
					RewardPromise = rewardPromise
				};
				GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(context);
			}

			// Pending is returned in every case, including after a failed backend request.
			return PurchaseProcessingResult.Pending;
		}
	}
}
