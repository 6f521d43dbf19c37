/*
 * Plays the game from a returning player's start by tapping UI paths and waiting frame by frame,
 * while checking the account record kept by the run's backend. The path constants address objects
 * under the main and rewards dialogs. ToTheMain accepts the agreement and waits for the main
 * dialog to be in the foreground, and each test then opens a tab. Each PlayerRun is disposed at
 * the end of its using block, and the GlobalContext collection keeps these tests from running
 * beside others that install contexts.
 */
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Social.Friends;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Newtonsoft.Json.Linq;
using SuperSpellSaga.Backend;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Meta
{
    /// <summary>
    /// The social tab's friend bonus and Facebook button and the shop's area pack, by the player's taps from the start.
    /// </summary>
    [Collection("GlobalContext")]
    public class ShopAndFriendBonusTests
    {
        private const string Main = "DialogController/MainDialog(Clone)/";
        private const string Bonus = Main + "tabView/content/SocialTab(Clone)/friendBonusWidget/";
        private const string Facebook = Main + "tabView/content/SocialTab(Clone)/facebookConnectWidget";
        private const string AreaPack = Main + "tabView/content/ShopTab(Clone)/categories5/";
        private const string SpellPoints = "DialogController/RewardsDialog(Clone)/rewardWidgetContainer/SpellPointsRewardWidget(Clone)";
        /// <summary>
        /// These reward widget paths are tapped to step through the rewards dialog.
        /// </summary>
        private const string Currencies = "DialogController/RewardsDialog(Clone)/rewardWidgetContainer/CurrenciesRewardWidget(Clone)/clickArea";

        [Fact]
        public void TheFriendBonusIsCollectedAndItsCooldownRefusesAnother()
        {
            using (PlayerRun run = PlayerRun.Returning("friend-bonus"))
            {
                JObject account = run.Backend.Accounts.Find("friend-bonus");
                // Soft currency before the bonus, so the checks below compare against soft + 10.
                int soft = (int)account["softCurrency"];
                ToTheMain(run);
                Frames.Tap(Main + "tabBar/TabButton(Clone)[3]");
                // The first tier is reached and its timer is over: progress toward the next tier, collectable.
                Assert.Equal("0/10", Frames.Shown(Bonus + "levelupProgressTxt"));

                Frames.Tap(Bonus + "collectButton");
                // The reward is shown first, and tapping the currency widget steps past it.
                Frames.RunUntil(() => Frames.Open<RewardsDialog>() != null, "The rewards dialog did not open.");
                Frames.Tap(Currencies);
                Frames.RunUntil(() => Frames.Shown("DialogController/TopHud/Soft/amountTxt") == (soft + 10).ToString(), "The top bar did not show the bonus.");
                Assert.Equal(soft + 10, (int)account["softCurrency"]);
                // Falling back to an empty string lets the wait keep polling while the timer text
                // is not there yet; only the text's prefix is matched.
                Frames.RunUntil(() => (Frames.Shown(Bonus + "timerTxt") ?? "").StartsWith("label_friendBonus_cooldown"), "The cooldown did not show.");

                // During the cooldown the widget shows its info instead.
                Frames.Tap(Bonus + "infoClickArea");
                Frames.RunUntil(() => Taps.Find(Bonus + "infoVisualizer").GetComponent<PopupWidgetVisualizer>().IsVisible, "The info did not show.");
                // Neither a second reward nor a change in soft currency.
                Assert.Null(Frames.Open<RewardsDialog>());
                Assert.Equal(soft + 10, (int)account["softCurrency"]);
            }
        }

        [Fact]
        public void TheFriendBonusInfoHidesOnATapElsewhereAndShowsAgainOnItsArea()
        {
            // The bonus collected a moment ago: its cooldown runs.
            using (PlayerRun.Returning("friend-info", account => { account["friendObject"]["friendBonusCollected"] = true; account[AccountStore.FRIEND_BONUS_SINCE] = AccountStore.Now(); }))
            {
                // Ends with the info shown after the social tab is opened and its collect button
                // tapped while the cooldown runs.
                Frames.Play(InfoShown, PlayerRun.Confirm, Main + "tabBar/TabButton(Clone)[3]", Bonus + "collectButton");
                // A tap on the invite button must both hide the info and let its animation reach
                // the hidden state.
                Frames.Play(() => !InfoShown() && Info().CurrentAnimationState == AnimatedWidgetVisualizer.AnimationStates.Hidden, Main + "tabView/content/SocialTab(Clone)/inviteFriendsButton");
                // Tapping the info area brings the info back.
                Frames.Play(InfoShown, Bonus + "infoClickArea");
            }
        }

        /// <summary>
        /// The social tab's Facebook button logs in through the game's command (the device's person,
        /// whose id the account's public profile then holds) and takes no taps once connected.
        /// </summary>
        [Fact]
        public void TheSocialTabsFacebookButtonLogsInAndIsThenNoLongerInteractable()
        {
            using (PlayerRun run = PlayerRun.Returning("facebook-friend"))
            {
                JObject account = run.Backend.Accounts.Find("facebook-friend");
                ToTheMain(run);
                Frames.Tap(Main + "tabBar/TabButton(Clone)[3]");
                // The null-conditional covers a missing object, so the assert below reports it
                // instead of throwing.
                FacebookConnectWidget widget = Taps.Find(Facebook)?.GetComponent<FacebookConnectWidget>();
                Assert.True(widget != null && widget.IsInteractable, "The tab has no interactable Facebook button.");

                Frames.Tap(Facebook + "/button");
                // Two separate waits: the button stops taking taps, and then the account's friend
                // object holds the device person's id.
                Frames.RunUntil(() => !widget.IsInteractable, "The button stayed interactable.");
                Frames.RunUntil(() => (string)account["friendObject"]["facebookId"] == DevicePerson.Id, "The account did not store its Facebook id.");
            }
        }

        /// <summary>
        /// Returns null while the info object is not in the scene, so InfoShown can be polled
        /// before the tab exists.
        /// </summary>
        private static PopupWidgetVisualizer Info()
        {
            GameObject info = Taps.Find(Bonus + "infoVisualizer");
            return info == null ? null : info.GetComponent<PopupWidgetVisualizer>();
        }

        private static bool InfoShown()
        {
            return Info() != null && Info().IsVisible;
        }

        [Fact]
        public void TheAreaPackIsBoughtAtItsPriceAndAnotherWithoutItIsRefused()
        {
            // The account starts with 40 hard currency, enough for one pack at 30 but not for two.
            using (PlayerRun run = PlayerRun.Returning("area-pack", account => account["hardCurrency"] = 40))
            {
                JObject account = run.Backend.Accounts.Find("area-pack");
                int soft = (int)account["softCurrency"];
                ToTheMain(run);
                Frames.Tap(Main + "tabBar/TabButton(Clone)");

                Frames.Tap(AreaPack + "button");
                Frames.RunUntil(() => Frames.Open<RewardsDialog>() != null && Object.FindObjectOfType<AreaPackRewardIntro>() != null, "The area pack's intro did not show.");
                // Its price (30) charged, its reward (10 hard, 100 soft) granted.
                Frames.RunUntil(() => (int)account["softCurrency"] == soft + 100, "The area pack was not bought.");
                // 40 - 30 + 10 = 20: the price is paid, then the pack's 10 hard currency is added.
                Assert.Equal(40 - 30 + 10, (int)account["hardCurrency"]);
                // The reward widgets are tapped in the order they show, the spell points one
                // twice, until the dialog closes and the top bar reads 20.
                Frames.Tap(Currencies);
                Frames.Tap(SpellPoints);
                Frames.Tap(SpellPoints);
                Frames.RunUntil(() => Frames.Open<RewardsDialog>() == null && Frames.Shown("DialogController/TopHud/Hard/amountTxt") == "20", "The top bar did not show the purchase.");

                // 20 is too little: the shop points at its hard currency package, and nothing is bought.
                Frames.Tap(AreaPack + "button");
                // The active highlighter is the refusal's visible sign; the balance is then
                // checked to stay at 20.
                Frames.RunUntil(() => Taps.Find(Main + "tabView/content/ShopTab(Clone)/highlighter").activeInHierarchy, "The shop did not point at a currency package.");
                Assert.Null(Frames.Open<RewardsDialog>());
                Assert.Equal(20, (int)account["hardCurrency"]);
            }
        }

        /// <summary>
        /// Every test needs the main dialog in the foreground before it taps the tab bar.
        /// </summary>
        private static void ToTheMain(PlayerRun run)
        {
            run.AcceptAgreement();
            Frames.RunUntil(() => Frames.Open<MainDialog>() != null && Frames.Open<MainDialog>().IsForeground, "The main dialog did not open.");
        }
    }
}
