using System;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// A rewarded ad from the player's start: the shop's ad offer through the ad's confirmation and
    /// presentation to its reward, collected from the backend.
    /// </summary>
    [Collection("GlobalContext")]
    public class AdFlowTests
    {
        private const string Offer = "DialogController/MainDialog(Clone)/tabView/content/ShopTab(Clone)/categories2/availableUIPacks2/Button";

        [Fact]
        public void TheShopsAdOfferPlaysItsAdAndItsRewardReachesTheTopBarThenItWaitsItsTimer()
        {
            using (PlayerRun run = PlayerRun.Returning("ad-viewer"))
            {
                JObject account = run.Backend.Accounts.Find("ad-viewer");
                int soft = (int)account["softCurrency"];

                string printed = Play(shown => shown.Contains("Toast: label_shop_itemOnCooldown") && (int)account["softCurrency"] > soft
                        && shown.Contains("Top bar: CURRENCY_SOFT " + (int)account["softCurrency"] + ","),
                    PlayerRun.Confirm, "DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)", Offer,
                    "DialogController/AdConfirmationDialog(Clone)/confirmButton",
                    "DialogController/RewardsDialog(Clone)/rewardWidgetContainer/CurrenciesRewardWidget(Clone)/clickArea", Offer);

                Assert.Contains("Dialog opened: AdPresentationDialog", printed);
                Assert.DoesNotContain("label_adsUnavailable_popUpHeader", printed);
            }
        }

        /// <summary>
        /// The ad's presentation dialog is made once and reused: after the shop's ad offer, a
        /// quest's ad boost plays its ad too, its bonus reaches the backend and the quest's dialog shows it.
        /// </summary>
        [Fact]
        public void AQuestsAdBoostAfterTheShopsAdOfferPlaysItsAd()
        {
            using (PlayerRun run = PlayerRun.Returning("second-ad-viewer"))
            {
                JObject account = run.Backend.Accounts.Find("second-ad-viewer");
                Play(shown => shown.Contains("Dialog closed: AdPresentationDialog"), PlayerRun.Confirm, "DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)", Offer,
                    "DialogController/AdConfirmationDialog(Clone)/confirmButton", "DialogController/RewardsDialog(Clone)/rewardWidgetContainer/CurrenciesRewardWidget(Clone)/clickArea");

                string quest = "DialogController/QuestDetailsDialog(Clone)/";
                Play(shown => shown.Contains("Dialog closed: AdPresentationDialog") && account["mapSlotList"].Any(slot => (int?)slot["mapReward"]["bonusCounter"] == 1),
                    "DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[2]", "[WorldContainer]/World(Clone)/maps0/MapSlot_1_1",
                    quest + "heroSelectionWidget/selectionListContainer[1]/heroListCellPrefab(Clone)/button", quest + "startButton", quest + "adBonusWidget/button",
                    "DialogController/AdConfirmationDialog(Clone)/confirmButton");
                // The quest's dialog applies it: its support bonus counts up to the total with the ad's share.
                QuestSupportBonusWidget bonus = Taps.Find(quest + "supportBonusWidget").GetComponent<QuestSupportBonusWidget>();
                Frames.RunUntil(() => Frames.Shown(quest + "supportBonusWidget/bonusTxt") == Taps.Describe(new LocalizedPercentageBonus(bonus.GetTotalBonus(true))), "The quest's ad bonus was not applied.");
            }
        }

        /// <summary>
        /// On the second area's first stage a won match places the area's ad chest in the stage's
        /// free slot that takes ad chests; back in the menu a tap on it plays its ad, then its
        /// reward is granted and leaves the slot.
        /// </summary>
        [Fact]
        public void TheSecondAreasAdChestAWinPlacesPlaysItsAdThenGrantsItsReward()
        {
            using (PlayerRun run = PlayerRun.Returning("ad-chest-winner"))
            {
                JObject account = run.Backend.Accounts.Find("ad-chest-winner");
                run.Backend.Accounts.NextArea(account);
                Backend.MapProgressionTests.Win(run, "fightButtonAudioComponent");
                Func<JToken> chest = () => account["mapSlotList"].First(slot => (int)slot["mapSlotDefinitionId"] == 203)["mapReward"];
                Frames.RunUntil(() => (int?)chest()["rewardDefinitionId"] == 24, "The win placed no ad chest.");
                Results.ResultTaps.EndVictory();
                int soft = (int)account["softCurrency"];

                string printed = Play(shown => (int)account["softCurrency"] == soft + 20 && string.IsNullOrEmpty((string)chest()["id"]),
                    "[WorldContainer]/World(Clone)/maps1/MapSlot_2_3", "DialogController/AdConfirmationDialog(Clone)/confirmButton");
                Assert.Contains("Dialog opened: AdPresentationDialog", printed);
            }
        }

        /// <summary>
        /// The player's taps from the lines, handed on after each frame, until what it printed
        /// satisfies the condition; what it printed.
        /// </summary>
        private static string Play(Func<string, bool> done, params string[] lines)
        {
            StringWriter printed = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(printed);
            try
            {
                Taps taps = new Taps(new StringReader(string.Join("\n", lines)));
                DateTime deadline = DateTime.UtcNow.AddSeconds(40);
                while (!done(printed.ToString()))
                {
                    Assert.True(DateTime.UtcNow < deadline, "The ad offer's flow did not end:\n" + printed);
                    Engine.Frame();
                    taps.Deliver();
                }
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }
    }
}
