using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.BuyCurrency;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Backend
{
    /// <summary>
    /// Account changes the backend stand-in makes from the game's data, run by a
    /// developer's taps from the player's start: cheats from the options, then "Reload game".
    /// </summary>
    [Collection("GlobalContext")]
    public class AccountChangesTests
    {
        /// <summary>
        /// Prefixes of the dialogs' object paths, used to build the names that Frames.Tap is given.
        /// </summary>
        private const string Main = "DialogController/MainDialog(Clone)/";
        private const string Cheats = "DialogController/CheatDialog(Clone)/";
        private const string SpellDetails = "DialogController/SpellDetailsDialog(Clone)/";

        [Fact]
        public void SpellPointsFromTheCheatPayForASpellUpgradeAtTheDatasCost()
        {
            using (PlayerRun run = Developer())
            {
                JObject account = run.Backend.Accounts.Find("developer");
                Cheat("Heroes", "Active Hero", "Get Spells points");
                // The baseline is taken after Cheat has reloaded, so it already holds the cheat's
                // spell points; only the upgrade moves the level sum past it.
                List<int> levels = Spells(account).Select(spell => (int)spell["level"]).ToList();
                int soft = (int)account["softCurrency"];

                ToTheFirstSpell();
                Frames.Tap(SpellDetails + "footer/UpgradeButton");
                Frames.RunUntil(() => Spells(account).Select(spell => (int)spell["level"]).Sum() > levels.Sum(), "The spell was not upgraded.");

                List<JObject> spells = Spells(account);
                // Single fails the test unless exactly one slot rose by exactly one level, and the
                // index lines up with levels because Spells keeps the same order on both reads.
                int index = Enumerable.Range(0, spells.Count).Single(i => (int)spells[i]["level"] == levels[i] + 1);
                // The cost list is keyed by spellDefinitionId and indexed by the level before the
                // upgrade minus one. For example, a slot going from level 1 to 2 pays the entry at
                // index 0.
                int cost = GameData.NewPlayerSetup().SpellUpgradeCosts[(int)spells[index]["spellDefinitionId"]][levels[index] - 1].SoftCurrency;
                Assert.Equal(soft - cost, (int)account["softCurrency"]);
            }
        }

        [Fact]
        public void AnUpgradeTheAccountCannotPayOpensTheBuyCurrencyDialogAndChangesNothing()
        {
            using (PlayerRun run = Developer(account =>
            {
                // With soft currency at 0 and 100 points on every slot, only the currency can
                // block the upgrade.
                account["softCurrency"] = 0;
                Spells(account).ForEach(spell => spell["spellPoints"] = 100);
            }))
            {
                JObject account = run.Backend.Accounts.Find("developer");
                // The account is serialized to a string before the tap, so comparing the strings
                // afterwards shows that no field at all was touched.
                string before = account.ToString();
                ToTheFirstSpell();
                Frames.Tap(SpellDetails + "footer/UpgradeButton");

                Frames.RunUntil(() => Open<BuyCurrencyDialog>() != null, "The buy-currency dialog did not open.");
                Assert.Equal(before, account.ToString());
            }
        }

        [Fact]
        public void APackageBoughtWithHardCurrencyIsChargedAndItsRewardShown()
        {
            using (PlayerRun run = Developer())
            {
                JObject account = run.Backend.Accounts.Find("developer");
                Cheat("Economy", "Currencies", "Hard Currency");
                int hard = (int)account["hardCurrency"];
                int points = Spells(account).Sum(spell => (int)spell["spellPoints"]);

                Frames.Tap(Main + "tabBar/TabButton(Clone)");
                Frames.Tap(Main + "tabView/content/ShopTab(Clone)/categories3/availableUIPacks0/Button");
                Frames.Tap("DialogController/ShopSpellbookDetailsDialog(Clone)/buyButton");

                // Polling for both conditions together keeps the assertions from running before
                // the purchase's answer reaches the account.
                Frames.RunUntil(() => Open<RewardsDialog>() != null && (int)account["hardCurrency"] < hard, "The package was not bought.");
                Assert.Equal(hard - GameData.NewPlayerSetup().ShopPackages[5].Amount, (int)account["hardCurrency"]);
                // The package's reward is expected to add 10 spell points in total across all
                // heroes' slots.
                Assert.Equal(points + 10, Spells(account).Sum(spell => (int)spell["spellPoints"]));
            }
        }

        [Fact]
        public void ASkinFragmentIsBoughtWithCreditsAtTheSkinsPrice()
        {
            // The hero holds one fragment of its second skin (a skin is for sale once one is held).
            using (PlayerRun run = Developer(account =>
            {
                account["credits"] = 100;
                // The first hero is given one fragment of skin 12, so the tap below should bring
                // it to 2.
                account["heroList"][0]["skinIdToFragments"] = new JArray(new JObject { ["skinId"] = 12, ["fragments"] = 1 });
            }))
            {
                JObject account = run.Backend.Accounts.Find("developer");
                Frames.Tap(Main + "tabBar/TabButton(Clone)[1]");
                Frames.Tap(Main + "tabView/content/HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)/spellTreeButton");
                Frames.Tap("DialogController/SpellTreeDialog(Clone)/skinsButton");
                // The skin list's cell of that skin (the list takes its cells from a pool, in no fixed order).
                HeroSkinCell cell = null;
                // The cell is assigned inside the condition, so it holds the match once RunUntil
                // returns. The cell is found by its skin rather than by a path, because pooled
                // cells have no fixed position.
                Frames.RunUntil(() => (cell = UnityEngine.Object.FindObjectsOfType<HeroSkinCell>().FirstOrDefault(c => c.Skin != null && c.Skin.Id == 12)) != null, "The skin is not listed.");
                Frames.Tap(Taps.PathOf(cell.transform.Find("button")));
                Frames.Tap("DialogController/SkinDialog(Clone)/skinDetailsWidget/buyFragmentButton");

                Frames.RunUntil(() => (int)account["heroList"][0]["skinIdToFragments"][0]["fragments"] == 2, "No fragment was bought.");
                Assert.Equal(100 - GameData.NewPlayerSetup().Heroes[1].Skins[12].PricePerFragment, (int)account["credits"]);
            }
        }

        [Fact]
        public void NextAreaOpensTheClansAndOneAreaOnTheUnlockTokens()
        {
            using (PlayerRun run = Developer())
            {
                FeatureService features = GlobalContext.GetService<FeatureService>();
                // Each "Next area" cheat is expected to unlock exactly one more feature: the first
                // run opens the clans and the second opens the unlock tokens.
                Assert.Equal(EFeatureStatus.LOCKED, features.GetFeatureStatus(EFeatures.CLANS));
                Cheat("Progression", "Next area");
                Assert.Equal(EFeatureStatus.UNLOCKED, features.GetFeatureStatus(EFeatures.CLANS));
                Assert.Equal(EFeatureStatus.LOCKED, features.GetFeatureStatus(EFeatures.UNLOCK_TOKENS));
                Cheat("Progression", "Next area");
                Assert.Equal(EFeatureStatus.UNLOCKED, features.GetFeatureStatus(EFeatures.UNLOCK_TOKENS));
            }
        }

        [Fact]
        public void AStatusOverriddenBeforeAReloadIsTheOnlyOneItsFeatureGetsAsTheUserLoadsAgain()
        {
            using (PlayerRun run = Developer())
            {
                GlobalContext.GetService<FeatureService>().OverrideStatus(EFeatures.UNLOCK_TOKENS, EFeatureStatus.UNLOCKED);
                var statuses = new List<EFeatureStatus>();
                // The listener is added after the override, so only dispatches made during the
                // reload are recorded, and only those for the unlock tokens.
                GlobalContext.GetSignal<FeatureStatusChangedSignal>().AddListener((feature, status) =>
                {
                    if (feature == EFeatures.UNLOCK_TOKENS) statuses.Add(status);
                });

                GlobalContext.GetSignal<ReloadGameSignal>().Dispatch();
                // Waiting for the old main dialog to close first keeps WaitForMain from accepting
                // the dialog that was open before the reload.
                Frames.RunUntil(() => Open<MainDialog>() == null, "The game did not reload.");
                WaitForMain();
                // A single UNLOCKED entry means that loading the account dispatched no other
                // status for the feature, such as LOCKED.
                Assert.Equal(new[] { EFeatureStatus.UNLOCKED }, statuses);
            }
        }

        [Fact]
        public void TheWinCountRewardIsCollectedOnceFinished()
        {
            using (PlayerRun run = Developer())
            {
                JObject account = run.Backend.Accounts.Find("developer");
                Cheat("Economy", "Rewards", "Finish win count");
                int soft = (int)account["softCurrency"];

                Frames.Tap(Main + "tabView/content/MapTab(Clone)/winCountWidget/collectButton");

                Frames.RunUntil(() => Open<RewardsDialog>() != null && (int)account["softCurrency"] > soft, "The win-count reward was not collected.");
                // Collecting the reward is expected to reset the account's victory counter to
                // zero.
                Assert.Equal(0, (int)account["winCountRewardVictoryCount"]);
            }
        }

        [Fact]
        public void TheQuestOfTheGetQuestCheatStartsWithAHero()
        {
            using (PlayerRun run = Developer())
            {
                JObject account = run.Backend.Accounts.Find("developer");
                Cheat("Progression", "Get quest");

                // The map's slot takes its touch through the map's input area, as the player's tap lines give it.
                Taps taps = new Taps(new System.IO.StringReader("[WorldContainer][0]/World(Clone)/maps0/MapSlot_1_2\n"
                    + "DialogController/QuestDetailsDialog(Clone)/heroSelectionWidget/selectionListContainer[1]/heroListCellPrefab(Clone)/button\n"
                    + "DialogController/QuestDetailsDialog(Clone)/startButton"));
                // The taps are delivered again on each polled frame until the slot with
                // mapSlotDefinitionId 102 has heroes assigned. This covers the case where a line's
                // object is not there yet when it is first tried.
                Frames.RunUntil(() =>
                {
                    taps.Deliver();
                    return account["mapSlotList"].Single(slot => (int)slot["mapSlotDefinitionId"] == 102)["mapReward"]["assignedHeroes"].Any();
                }, "The cheat's quest did not start.");
            }
        }

        /// <summary>A returning developer past the tutorial, at the menu.</summary>
        internal static PlayerRun Developer(Action<JObject> prepare = null)
        {
            // The developer level is set before prepare runs, so a test's prepare can still change
            // any field, including this one.
            PlayerRun run = PlayerRun.Returning("developer", account =>
            {
                account["accountLevel"] = "DEVELOPER";
                prepare?.Invoke(account);
            });
            run.AcceptAgreement();
            WaitForMain();
            return run;
        }

        internal static void WaitForMain()
        {
            // IsForeground also requires that no other dialog is on top, so taps on the main
            // dialog's paths can reach it.
            Frames.RunUntil(() => Open<MainDialog>() != null && Open<MainDialog>().IsForeground, "The main dialog did not open.");
        }

        /// <summary>
        /// The cheat by its categories, once the backend has answered; then back to the cheats'
        /// root and "Reload game", which brings the menu back with the account.
        /// </summary>
        private static void Cheat(params string[] path)
        {
            int executed = 0;
            // A toast counts only when its localized message is "Cheat Executed", so other toasts
            // shown meanwhile do not end the wait.
            Action<ToastVO> onToast = toast => executed += toast.Message.Localize() == "Cheat Executed" ? 1 : 0;
            GlobalContext.GetSignal<ShowToastSignal>().AddListener(onToast);
            Frames.Tap(Main + "tabView/content/MapTab(Clone)/settingsButton");
            Frames.Tap("DialogController/GameOptionsDialog(Clone)/cheatButton");
            Frames.Tap("DialogController/PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button");
            // Every element but the last names a category, and the last names the cheat. For
            // example, ("Heroes", "Active Hero", "Get Spells points") taps Btn_Cat_Heroes, then
            // Btn_Cat_Active Hero, then Btn_Cheat_Get Spells points.
            for (int i = 0; i < path.Length - 1; i++)
            {
                Frames.Tap(Cheats + "container/Btn_Cat_" + path[i]);
            }
            Frames.Tap(Cheats + "container/Btn_Cheat_" + path[path.Length - 1]);
            Frames.RunUntil(() => executed > 0, "The cheat got no answer.");
            // The signal belongs to the static global context, so a listener left on it would keep
            // counting in later steps and later tests.
            GlobalContext.GetSignal<ShowToastSignal>().RemoveListener(onToast);
            // categoryButton is tapped once for each category that was entered, returning to the
            // root, where "Reload game" is listed. The three-part path above needs two taps.
            for (int i = 0; i < path.Length - 1; i++)
            {
                Frames.Tap(Cheats + "categoryButton");
            }
            Frames.Tap(Cheats + "container/Btn_Cheat_Reload game");
            // The reload is done when the old main dialog has closed and a new one has opened in
            // the foreground.
            Frames.RunUntil(() => Open<MainDialog>() == null, "The game did not reload.");
            WaitForMain();
        }

        private static void ToTheFirstSpell()
        {
            Frames.Tap(Main + "tabBar/TabButton(Clone)[1]");
            Frames.Tap(Main + "tabView/content/HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)/spellTreeButton");
            Frames.Tap("DialogController/SpellTreeDialog(Clone)/collectionWidget/layouter/categoryWidgetPrefab(Clone)/entryPrefab(Clone)/button");
        }

        private static List<JObject> Spells(JObject account)
        {
            // The slots are flattened hero by hero, each hero's slots in list order. The Cast
            // throws if any slot entry is not a JSON object.
            return account["heroList"].SelectMany(hero => hero["spellTree"]["spellSlotList"]).Cast<JObject>().ToList();
        }

        private static T Open<T>() where T : ADialog
        {
            // Inactive objects are searched as well, but only a dialog that reports IsOpen is
            // returned; otherwise the result is null.
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }
    }
}
