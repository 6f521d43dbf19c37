/*
 * Builds one open_shop analytics record that describes what the shop offers the player in their
 * current area, then sends it. Soft currency, rune and spellbook packages from the area's shop
 * list become numbered attributes. The idle reward, the free hero keys and the ad offers go into a
 * free_items list, and each entry gets a claimed_ prefix depending on that offer's state.
 * Real-money packages add promo and shop_gems attributes. Each time the area definition is needed,
 * it is fetched again from the game database through the user's AreaDefinitionId.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Service;
using System.Collections.Generic;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class OpenShopTrackingEvent : AEmptyTrackingEvent
    {
        #region Protected methods

        public override void OnEventReceived()
        {
            var gameState = GlobalContext.GetModel<IGameState>();
            var user = gameState.User;
            var users = GlobalContext.GetModel<GameDatabaseModel>();

            var trackingData = new TrackingData
            {
                TrackingName = "open_shop"
            };

            // Each category keeps its own counter starting at 1 so the attribute keys stay
            // distinct. For example, two gold packages give shop_gold_1 and shop_gold_2. Packages
            // of any other category are not recorded.
            var shopCategoryCounter = 1;
            var spellbookCounter = 1;
            var runesCounter = 1;

            foreach (var package in users.Database.GetAreaDefinition(user.AreaDefinitionId.Value).ShopPackages)
            {
                if (package.Description.Category == EShopPackageCategory.SoftCurrency)
                {
                    trackingData.Attributes.Add(string.Format("{0}_{1}", "shop_gold", shopCategoryCounter), package.Id.GetDecrypted().ToString());
                    shopCategoryCounter++;
                }
                else if (package.Description.Category == EShopPackageCategory.Runes)
                {
                    trackingData.Attributes.Add(string.Format("{0}_{1}", "shop_runes", runesCounter), package.Id.GetDecrypted().ToString());
                    runesCounter++;
                }
                else if (package.Description.Category == EShopPackageCategory.Spellbooks)
                {
                    trackingData.Attributes.Add(string.Format("{0}_{1}", "shop_spellbook", spellbookCounter), package.Id.GetDecrypted().ToString());
                    spellbookCounter++;
                }
            } 
          

            var freeOfferEventIds = new List<string>();

            // The idle reward entry gets the claimed_ prefix when the idle reward storage holds
            // zero stacks, and otherwise it is listed by its id alone.
            freeOfferEventIds.Add(string.Format("{0}{1}", user.IdleRewardStorage.CurrentStackCount.Value == 0 ? "claimed_" : "", users.Database.GetAreaDefinition(user.AreaDefinitionId.Value).IdleRewardPackage.Id.ToString()));
            // The free hero keys entry gets the claimed_ prefix when the hero key cooldown is not
            // running, and it stays bare while the cooldown runs.
            freeOfferEventIds.Add(string.Format("{0}{1}", user.HeroKeyPackageCooldown.IsRunning ? "" : "claimed_", users.Database.GetAreaDefinition(user.AreaDefinitionId.Value).FreeHeroKeysPackage.Id.ToString()));

            foreach (var userOffer in user.AdOffers.Offers)
            {
                // Offers without a reward are skipped, so free_items can hold fewer entries than
                // there are ad offers.
                if (userOffer.Reward == null)
                {
                    continue;
                }

                // An offer whose TimeLeft is zero or negative is listed bare, while a positive
                // TimeLeft adds the claimed_ prefix.
                freeOfferEventIds.Add(string.Format("{0}{1}", userOffer.TimeLeft <= 0 ? "" : "claimed_", userOffer.Reward.Id.ToString()));
            }

            trackingData.ObjectAttributes.Add("free_items", freeOfferEventIds);

            var promotionCounter = 1;
            var heroCounter = 1;

            var availablePackages = GlobalContext.GetService<IShopService>().AvailablePackages;

            foreach (var package in users.Database.GetAreaDefinition(user.AreaDefinitionId.Value).IAPPackages)
            {
                // A Normal package appears as promo_N only while its id is absent from the user's
                // bought non-consumable products. The continue keeps every Normal package out of
                // the hard currency check below.
                if (package.Description.Category == EShopPackageCategory.Normal)
                {
                    if (!user.BoughtNonConsumableProducts.Contains((int)package.Id))
                    {
                        trackingData.Attributes.Add(string.Format("{0}_{1}", "promo", promotionCounter), package.ProductId);
                        promotionCounter++;
                    }
                    continue;
                }

                if (package.Description.Category == EShopPackageCategory.HardCurrency)
                {
                    // Hard currency packages are numbered with heroCounter, giving shop_gems_1,
                    // shop_gems_2 and so on.
                    trackingData.Attributes.Add(string.Format("{0}_{1}", "shop_gems", heroCounter), package.ProductId);
                    heroCounter++;
                }
            }

            Send(trackingData);
        }

        #endregion
    }
}
