using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.Service
{
    /// <summary>
    /// The real-money store through Unity Purchasing. Init lists the packages with the store; once
    /// the store answers, the packages it sells become available with the store's prices. A bought
    /// product stays pending until the backend has verified its receipt and granted the reward.
    /// </summary>
    public class UnityShopService : AShopService, IStoreListener
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UnityShopService));

        private List<IIAPPackage> allPackages = new List<IIAPPackage>();
        private IStoreController storeController;

        /// <summary>
        /// The product ids of the definitions are those of the Google Play store.
        /// </summary>
        public override string StoreAsString => EAppStore.GooglePlayStore.ToString();

        /// <summary>
        /// One package for every in-app purchase definition of the shop database.
        /// </summary>
        public static List<IIAPPackage> GetAllIAPPackages()
        {
            var packages = new List<IIAPPackage>();
            foreach (InAppPurchaseDefinition definition in GlobalContext.GetModel<GameDatabaseModel>().Database.ShopDatabase.IapPacks)
            {
                packages.Add(new IAPPackage(definition));
            }

            return packages;
        }

        /// <summary>
        /// The packages marked for preview can be shown at once; all of them are asked from the
        /// store, which answers later through OnInitialized or OnInitializeFailed.
        /// </summary>
        public virtual void Init(List<IIAPPackage> packages)
        {
            LOGGER.LogInfo("Initializing Shop Service!");
            allPackages = packages;
            PreviewPackages.Clear();
            SetupPreviewPackages(allPackages);

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (IIAPPackage package in allPackages)
            {
                builder.AddProduct(package.ProductId, GetProductType(package));
            }

            UnityPurchasing.Initialize(this, builder);
        }

        public override void ReInit()
        {
            if (IsInitialized)
            {
                return;
            }

            Init(allPackages);
        }

        /// <summary>
        /// Without an initialized store or for an unknown product the purchase fails at once.
        /// </summary>
        public override void PurchaseProduct(string productId)
        {
            IIAPPackage package = GetIAPPackage(productId);
            if (!IsInitialized || package == null)
            {
                LOGGER.LogWarning("Cannot purchase {0}: store not initialized or product unknown", productId);
                OnRequestFailed(new Exception("Product not available: " + productId));
                return;
            }

            GlobalContext.GetSignal<InitiateIAPurchaseSignal>().Dispatch(package);
            storeController.InitiatePurchase(productId);
        }

        /// <summary>
        /// Only the products the store knows and sells are offered, each with the store's price
        /// text.
        /// </summary>
        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;

            var availablePackages = new List<IIAPPackage>();
            foreach (IIAPPackage package in allPackages)
            {
                Product product = controller.products.WithID(package.ProductId);
                if (product == null || !product.availableToPurchase)
                {
                    LOGGER.LogWarning("Product not available in store: {0}", package.ProductId);
                    continue;
                }

                package.SetCost(product.metadata.localizedPriceString);
                availablePackages.Add(package);
            }

            AvailablePackages = availablePackages;
            IsInitialized = true;

            GlobalContext.GetSignal<LoadedIAPPackages>().Dispatch(AvailablePackages);
            GlobalContext.GetSignal<ShopServiceInitialized>().Dispatch();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            LOGGER.LogWarning("Store initialization failed: {0}", error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            IIAPPackage package = GetIAPPackage(product.definition.id);
            if (package == null)
            {
                LOGGER.LogWarning("Purchased unknown product: {0}", product.definition.id);
                return PurchaseProcessingResult.Pending;
            }

            GlobalContext.GetSignal<BoughtShopPackageSignal>().Dispatch(package.ShopPackage);
            return ProcessPurchase(package, product, product.receipt);
        }

        /// <summary>
        /// The receipt goes to the backend for verification; the store transaction stays open
        /// until OnProductPurchaseVerified confirms it.
        /// </summary>
        protected virtual PurchaseProcessingResult ProcessPurchase(IIAPPackage iapPackage, Product product, string receipt)
        {
            IAPData iapData = JsonUtility.FromJson<IAPData>(receipt);

            BuyIAPBackendRequest.SendRequest(iapData, product.metadata.isoCurrencyCode, (float)product.metadata.localizedPrice,
                    GetOfferCode(iapPackage.ShopPackage), true, OnRequestFailed)
                .Then(response => OnProductPurchaseVerified(product, iapData, response))
                .Catch(ex => GlobalContext.GetSignal<IAPFailedSignal>().Dispatch(ex, iapData, product, iapPackage));

            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Closes the store transaction and announces every verified result; a result with a
        /// reward hands the reward to the shop.
        /// </summary>
        protected void OnProductPurchaseVerified(Product product, IAPData iapData, IAPResponse response)
        {
            storeController.ConfirmPendingPurchase(product);

            IIAPPackage package = GetIAPPackage(product.definition.id);
            GlobalContext.GetSignal<IAPSignal>().Dispatch(iapData, product, package);

            foreach (IAPResult result in response.IAPResultList)
            {
                if (result.Error)
                {
                    continue;
                }

                GlobalContext.GetSignal<IAPVerifiedSignal>().Dispatch(result, product, package, result.IsTestPayment);
                if (result.Reward != null)
                {
                    GlobalContext.GetSignal<ReceivedBoughtShopPackageSignal>().Dispatch(package.ShopPackage, result.Reward);
                }
            }
        }

        /// <summary>
        /// The store took no payment, so there is nothing to verify or to grant; the user is told
        /// and the failure announced as for a failed verification (no receipt: empty purchase data).
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            LOGGER.LogWarning("Purchase of {0} failed: {1}", product?.definition.id, reason);
            Exception ex = new Exception("Purchase failed: " + reason);
            OnRequestFailed(ex);
            GlobalContext.GetSignal<IAPFailedSignal>().Dispatch(ex, new IAPData(), product, GetIAPPackage(product?.definition.id));
        }

        /// <summary>
        /// Closes any open rewards dialog before showing the failure popup, so the two are not
        /// shown together.
        /// </summary>
        protected void OnRequestFailed(Exception ex)
        {
            LOGGER.LogWarning("IAP failed: {0}", ex.Message);

            GlobalContext.GetSignal<CloseDialogSignal>().Dispatch<RewardsDialog>();

            PopUpDialogContext context = new PopUpDialogContext();
            context.HeaderText = new LocalizedText("label_ex_iap_failed_header");
            context.MessageText = new LocalizedText("label_ex_iap_failed_description");
            context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok));
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

        private static ProductType GetProductType(IIAPPackage package)
        {
            var iapPackage = package as IAPPackage;
            return iapPackage != null ? iapPackage.ProductType : ProductType.Consumable;
        }
    }
}
