/*
 * Simulates the shop in the Unity editor without a real store. Packages get random fake prices,
 * and purchases go straight to the backend request with a fixed currency and price. Init must run
 * first; it fills AvailablePackages and then broadcasts LoadedIAPPackages followed by
 * ShopServiceInitialized. PurchaseProduct dispatches BoughtShopPackageSignal, sends the backend
 * request and forwards the returned reward through ReceivedBoughtShopPackageSignal. For packages
 * that need it, it also opens a RewardsDialog fed by a promise chained on the same request, and
 * any failure closes that dialog and shows an error popup.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.Service
{
    public class EditorShopService : AShopService
    {
        public override string StoreAsString => "Editor";

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(EditorShopService));

        /// <summary>
        /// Uses the given list itself as AvailablePackages, so later changes to that list are seen
        /// by the service.
        /// </summary>
        public virtual void Init(List<IIAPPackage> packages)
        {
            LOGGER.LogInfo("Initializing Shop Service!");
            AvailablePackages = packages;            
            SetupPreviewPackages(AvailablePackages);
            // Each cost is a random integer from 1 to 99, because the int overload of Random.Range
            // excludes its maximum, followed by a label; for example, 42 becomes "42 Gelkings".
            foreach (IIAPPackage package in packages)
            {
                package.SetCost(UnityEngine.Random.Range(1, 100) + " Gelkings");
            }
            GlobalContext.GetSignal<LoadedIAPPackages>().Dispatch(AvailablePackages);
            GlobalContext.GetSignal<ShopServiceInitialized>().Dispatch();
        }

        /// <summary>
        /// Hides the base GetIAPPackage with an identical lookup; calls made through an
        /// AShopService reference use the base version.
        /// </summary>
        public IIAPPackage GetIAPPackage(string productId)
        {
            return AvailablePackages.Find(package => package.ProductId == productId);
        }

        /// <summary>
        /// Shared failure path: closes any open RewardsDialog, then opens an OK-only popup with a
        /// localized failure header and message.
        /// </summary>
        private void OnRequestFailed(Exception ex)
        {
            GlobalContext.GetSignal<CloseDialogSignal>().Dispatch<RewardsDialog>();

            PopUpDialogContext context = new PopUpDialogContext();
            context.HeaderText = new LocalizedText("label_ex_iap_failed_header");
            context.MessageText = new LocalizedText("label_ex_iap_failed_description");
            context.Buttons.Add(new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok));
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
        }

        public override void ReInit()
        {
        }

        /// <summary>
        /// productId must match a loaded package; otherwise package is null and the dispatch below
        /// throws NullReferenceException.
        /// </summary>
        public override void PurchaseProduct(string productId)
        {
            IIAPPackage package = GetIAPPackage(productId);

            // Builds IAPData with the product id as payload, the Editor store name and an empty
            // transaction id.
            IAPData data = new IAPData();
            data.Payload = productId;
            data.Store = "Editor";
            data.TransactionID = "";

            // Dispatched before the request is sent, so listeners see the purchase whether or not
            // the backend succeeds.
            GlobalContext.GetSignal<BoughtShopPackageSignal>().Dispatch(package.ShopPackage);
            // Currency and price are fixed at EUR 3.99 for every product, and the active offer's
            // EventId, if any, is sent as the offer code. OnRequestFailed is both handed to the
            // request and attached through Catch.
            IPromise<IAPResponse> requestPromise = BuyIAPBackendRequest
                .SendRequest(data, "EUR", 3.99f, GetOfferCode(package.ShopPackage), false, OnRequestFailed)
                .Then(response =>
                {
                    // Only the first IAP result is read, and a null reward skips the received
                    // signal.
                    Reward reward = response.IAPResultList[0].Reward;
                    if (reward != null)
                    {
                        GlobalContext.GetSignal<ReceivedBoughtShopPackageSignal>().Dispatch(package.ShopPackage, reward);
                    }
                }).Catch(OnRequestFailed);

            // The dialog opens at once, before the backend answers, and its reward promise settles
            // when the request does.
            if (RewardHelper.RequiresRewardDialog(package.ShopPackage))
            {
                // A separate promise handed to the dialog, resolved with the first result's reward
                // or rejected with the request's error.
                Promise<Reward> rewardPromise = new Promise<Reward>();
                requestPromise.Then(r =>
                {
                    rewardPromise.Resolve(r.IAPResultList[0].Reward);
                }).Catch(ex =>
                {
                    rewardPromise.Reject(ex);
                });
                RewardsDialogContext rewardContext = new RewardsDialogContext
                {
                    IntroSetup = new ShopPackageRewardIntroSetup(package.ShopPackage),
                    RewardPromise = rewardPromise
                };
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(rewardContext);
            }
        }
    }
}
