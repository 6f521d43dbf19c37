using System;
using Newtonsoft.Json.Linq;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Xunit;

namespace SuperSpellSaga.Tests.Events
{
    /// <summary>
    /// The backend stand-in's special offer in the shop, by the player's taps.
    /// </summary>
    [Collection("GlobalContext")]
    public class SpecialOfferTests
    {
        private const string Offer = "DialogController/MainDialog(Clone)/tabView/content/ShopTab(Clone)/categories4/slots0/SpecialOffer(Clone)";
        private const string Buy = "DialogController/ShopPackageDetailsDialog(Clone)/buyButton";

        [Fact]
        public void TheShopShowsTheOfferWithItsTimeLeftAndItIsBoughtAtItsPackagesCost()
        {
            using (PlayerRun run = PlayerRun.Returning("events-offer"))
            {
                run.ToTheMenu();
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)");
                Frames.RunUntil(() => Taps.Find(Offer) != null, "The shop shows no special offer.");
                // The time left shows (the offer's timer block, counting the offer's lifetime down).
                ShopPackElement offer = Taps.Find(Offer).GetComponent<ShopPackElement>();
                Assert.True(Taps.Find(Offer + "/descriptionWidget/offerTimerParent").activeInHierarchy, "The offer shows no time left.");
                Assert.InRange(offer.ShopPackage.State.LifeTimer.SecondsLeft, 3000, 3600);

                Frames.Tap(Offer + "/Button");
                User user = GlobalContext.GetModel<IGameState>().User;
                int soft = user.SoftCurrency.Amount;
                Frames.Tap(Buy);
                Frames.RunUntil(() => user.SoftCurrency.Amount == soft + 100, "The offer's reward did not come.");
                // Its grant flies to the top bar, which shows it with the shop in front.
                Frames.RunUntil(() => Frames.Shown("DialogController/TopHud/Soft/amountTxt") == (soft + 100).ToString(), "The top bar did not show the offer's grant.");
            }
        }

        [Fact]
        public void AReplaceOfferEventListedBeforeTheOfferLeavesTheOfferInTheShop()
        {
            using (PlayerRun run = PlayerRun.Returning("events-replace-offer"))
            {
                // The live service lists an event of a type with no handler ahead of the offer.
                ((JArray)run.Backend.Events["flareEvents"]).Insert(0, new JObject
                {
                    ["id"] = "replace-1", ["eventId"] = "replaceoffer_1", ["eventType"] = "ReplaceOfferEvent",
                    ["placement"] = "ReplaceOffer", ["start"] = 0, ["end"] = 3600, ["customParams"] = new JArray()
                });
                run.ToTheMenu();
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)");
                Frames.RunUntil(() => Taps.Find(Offer) != null, "The shop shows no special offer.");
            }
        }
    }
}
