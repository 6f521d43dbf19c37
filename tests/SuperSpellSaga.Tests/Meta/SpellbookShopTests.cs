using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// The shop's spellbook, by the player's taps: its pack opens its details, whose buy button
    /// buys it (its intro's book spawns, a tap opens it, then the rewards show), or shows the
    /// game's refusal when the currency does not cover it.
    /// </summary>
    [Collection("GlobalContext")]
    public class SpellbookShopTests
    {
        private const string Shop = "DialogController/MainDialog(Clone)/tabView/content/ShopTab(Clone)/";
        private const string Details = "DialogController/ShopSpellbookDetailsDialog(Clone)/";

        [Fact]
        public void TheSpellbookIsBoughtThroughItsDetailsOpenedByATapAndThenRefusedForWantOfCurrency()
        {
            using (PlayerRun run = PlayerRun.Returning("spellbook-buyer", account => account["hardCurrency"] = 20))
            {
                JObject account = run.Backend.Accounts.Find("spellbook-buyer");
                run.ToTheMenu();
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)");

                // The pack opens its details with the points it gives.
                Frames.Tap(Shop + "categories3/availableUIPacks0/Button");
                Frames.RunUntil(() => Frames.Open<ShopSpellbookDetailsDialog>() != null, "The spellbook's details did not open.");
                Assert.Equal("10", Frames.Shown(Details + "totalSpellPointsTxt"));

                // Its buy button charges the price and grants the reward.
                int points = Points(account);
                Frames.Tap(Details + "buyButton");
                Frames.RunUntil(() => Frames.Open<RewardsDialog>() != null && (int)account["hardCurrency"] == 5, "The spellbook was not bought.");
                Assert.Equal(points + 10, Points(account));

                // The intro's book spawns and waits for a tap, which opens it.
                string intro = "DialogController/RewardsDialog(Clone)/introContainer/SpellbookRewardIntro(Clone)/";
                Frames.RunUntil(() => Book() == "Closed Idle" && Frames.Shown(intro + "continueOverlay/txt") == "label_tapToOpen_spellbook"
                    && Taps.Find(intro + "continueOverlay").activeInHierarchy, "The spellbook did not spawn.");
                Frames.Tap(intro + "continueOverlay");
                Frames.RunUntil(() => Book() == "Open Idle", "The tap did not open the spellbook.");
                string widget = "DialogController/RewardsDialog(Clone)/rewardWidgetContainer/SpellPointsRewardWidget(Clone)";
                Frames.Tap(widget);
                Frames.Tap(widget);
                Frames.RunUntil(() => Frames.Open<RewardsDialog>() == null && Frames.Shown("DialogController/TopHud/Hard/amountTxt") == "5", "The top bar did not show the charge.");

                // With 5 left of its 15, the buy button brings the shop's own refusal: the hard
                // currency's pack highlighted, nothing charged.
                Frames.Tap(Shop + "categories3/availableUIPacks0/Button");
                Frames.Tap(Details + "buyButton");
                Frames.RunUntil(() => Taps.Find(Shop + "highlighter") != null && Taps.Find(Shop + "highlighter").activeInHierarchy, "The shop did not point to the hard currency.");
                Assert.Equal(5, (int)account["hardCurrency"]);
                Assert.Null(Frames.Open<RewardsDialog>());
            }
        }

        /// <summary>The state the intro's spellbook plays.</summary>
        private static string Book()
        {
            SpellbookAnimator book = Object.FindObjectsOfType<SpellbookAnimator>().FirstOrDefault();
            int state = book == null ? 0 : book.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash;
            return new[] { "Spawn", "Closed Idle", "Open", "Open Idle" }.FirstOrDefault(name => Animator.StringToHash(name) == state);
        }

        private static int Points(JObject account)
        {
            return account["heroList"].SelectMany(hero => hero["spellTree"]["spellSlotList"]).Sum(spell => (int)spell["spellPoints"]);
        }
    }
}
