using System;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using UnityUtilities.UI.impl;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using SuperSpellSaga.Tests.Backend;
using Xunit;

namespace SuperSpellSaga.Tests.Rewards
{
    /// <summary>
    /// Each kind of reward the rewards dialog shows, from a developer's start: the win-count
    /// reward (runes, skins, two spell-point entries the player may convert) and the skin dialog's
    /// fragments; each screen is tapped through until the dialog closes. The first runs the player's
    /// screen printing too, which reads each shown animator before the game's dispatchers: the taps
    /// that jump a widget to a state's end must still move the dialog on.
    /// </summary>
    [Collection("GlobalContext")]
    public class RewardKindsTests
    {
        private const string Main = "DialogController/MainDialog(Clone)/";
        private const string Cheats = "DialogController/CheatDialog(Clone)/";
        private const string Widgets = "DialogController/RewardsDialog(Clone)/rewardWidgetContainer/";
        private const string Summary = Widgets + "SpellPointRewardSummaryWidget(Clone)";
        private const string SkinDetails = "DialogController/SkinDialog(Clone)/skinDetailsWidget/";

        [Fact]
        public void TheWinCountRewardShowsRunesTheDiscoveredSkinAndTheSpellPointSummary()
        {
            using (PlayerRun run = Developer())
            {
                // The player's screens, as Program.Main joins them: each frame they read the shown animators
                // before the game's dispatchers do.
                TutorialScreen.Watch();
                ResultScreen.Watch();
                MenuScreen.Watch();
                Cheat(new[] { "Heroes", "Unlock all heroes" }, new[] { "Economy", "Rewards", "Finish win count" });
                CollectWinCount();

                Frames.Tap(Widgets + "CurrenciesRewardWidget(Clone)/clickArea");
                // The runes' progress fills from the hero's share before them to the new one as they show.
                const string Runes = Widgets + "HeroRunesRewardWidget(Clone)/";
                Frames.RunUntil(() => Taps.Find(Runes + "newProgressBar") != null && Taps.Find(Runes + "newProgressBar").GetComponent<ProgressBar>().Progress > 0
                    && Taps.Find(Runes + "oldProgressBar").GetComponent<ProgressBar>().Progress == Taps.Find(Runes + "newProgressBar").GetComponent<ProgressBar>().Progress, "The runes' progress did not fill.");
                // Their show lasts a second: a tap at once skips its end, a tap in Idle hides them.
                Taps.Tap(Taps.Find(Widgets + "HeroRunesRewardWidget(Clone)"));
                Frames.Tap(Widgets + "HeroRunesRewardWidget(Clone)");
                Frames.Tap(Widgets + "SkinDiscoveredRewardWidget(Clone)/clickArea");
                // The first spell's show skipped, then hidden; the second one's intro lasts a second, then its
                // points fill for half a second (62 to 92 frames after that hide): a tap 76 frames after it
                // shows them at once, the next hides the spell.
                Frames.Tap(Widgets + "SpellPointsRewardWidget(Clone)");
                Frames.Tap(Widgets + "SpellPointsRewardWidget(Clone)");
                for (int i = 0; i < 45; i++)
                {
                    UnityEngine.Engine.Frame();
                }
                Frames.Tap(Widgets + "SpellPointsRewardWidget(Clone)");
                Frames.Tap(Widgets + "SpellPointsRewardWidget(Clone)");
                Frames.Tap(Summary + "/continueButton");

                WaitForMain();
                Assert.Equal(5, (int)run.Backend.Accounts.Find("developer")["heroList"].Single(hero => (int)hero["heroDefinitionId"] == 2)["runes"]);
            }
        }

        [Fact]
        public void AFragmentOfADiscoveredSkinShowsTheFragmentScreen()
        {
            using (PlayerRun run = Developer(HoldingAFragment))
            {
                Cheat(new[] { "Economy", "Rewards", "Finish win count" });
                CollectWinCount();

                Frames.Tap(Widgets + "CurrenciesRewardWidget(Clone)/clickArea");
                Frames.Tap(Widgets + "SkinFragmentRewardWidget(Clone)/clickArea");
                StepThroughSpellPoints();
                Frames.Tap(Summary + "/continueButton");

                WaitForMain();
            }
        }

        [Fact]
        public void SpellPointsOfTheWinCountRewardAreConvertedIntoUnlockTokens()
        {
            // In the third area, where unlock tokens open.
            using (PlayerRun run = Developer(account =>
            {
                account["areaDefinitionId"] = 3;
                account["stageDefinitionId"] = 31;
            }))
            {
                JObject account = run.Backend.Accounts.Find("developer");
                Cheat(new[] { "Economy", "Rewards", "Finish win count" });
                CollectWinCount();
                Frames.Tap(Widgets + "CurrenciesRewardWidget(Clone)/clickArea");
                Frames.Tap(Widgets + "SkinDiscoveredRewardWidget(Clone)/clickArea");
                StepThroughSpellPoints();
                int points = SpellPoints(account);

                Frames.Tap(Summary);
                Frames.Tap(Summary + "/scroller/m_Content/SpellPointRewardSummaryCell(Clone)/selectButton");
                Frames.Tap(Summary + "/convertButton");
                // The first tap skips the tokens' show; they stay a second before a tap hides them.
                Frames.Tap(Widgets + "UnlockTokenRewardWidget(Clone)");
                for (int i = 0; i < 60; i++)
                {
                    UnityEngine.Engine.Frame();
                }
                Frames.Tap(Widgets + "UnlockTokenRewardWidget(Clone)");

                WaitForMain();
                Assert.Equal(points - 5, SpellPoints(account));
            }
        }

        [Fact]
        public void ABoughtFragmentIsCountedAndTheLastFragmentsShowTheUnlockedSkin()
        {
            using (PlayerRun run = Developer(account =>
            {
                HoldingAFragment(account);
                account["credits"] = 100;
            }))
            {
                int failures = 0;
                Action<ToastVO> onToast = toast => failures += toast.Message.Localize() == "Failed to buy fragment!" ? 1 : 0;
                GlobalContext.GetSignal<ShowToastSignal>().AddListener(onToast);
                Func<HeroSkin> skin = () => GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero(1).SkinStorage.GetSkin(12);
                Frames.Tap(Main + "tabBar/TabButton(Clone)[1]");
                Frames.Tap(Main + "tabView/content/HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)/skinButton");
                HeroSkinCell cell = null;
                Frames.RunUntil(() => (cell = UnityEngine.Object.FindObjectsOfType<HeroSkinCell>().FirstOrDefault(c => c.Skin != null && c.Skin.Id == 12)) != null, "The skin is not listed.");
                Frames.Tap(Taps.PathOf(cell.transform.Find("button")));

                Frames.Tap(SkinDetails + "buyFragmentButton");
                Frames.RunUntil(() => skin().Fragments == 2, "The bought fragment was not counted.");
                Frames.Tap(SkinDetails + "buyAllFragmentsButton");
                Frames.Tap("DialogController/PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button");
                Frames.Tap(Widgets + "SkinUnlockedRewardWidget(Clone)/clickArea");

                Frames.RunUntil(() => Open<RewardsDialog>() == null && skin().IsUnlocked, "The skin was not unlocked.");
                GlobalContext.GetSignal<ShowToastSignal>().RemoveListener(onToast);
                Assert.Equal(0, failures);
            }
        }

        [Fact]
        public void RunesThatUnlockAHeroShowTheUnlockedHeroScreen()
        {
            // The backend keeps 10 of the water mage's 20 runes; two win-count rewards' 5 each unlock it.
            using (PlayerRun run = Developer(account => account["_heroRunes"] = new JObject { ["2"] = 10 }))
            {
                Cheat(new[] { "Economy", "Rewards", "Finish win count" });
                CollectWinCount();
                Frames.Tap(Widgets + "CurrenciesRewardWidget(Clone)/clickArea");
                Frames.Tap(Widgets + "SkinDiscoveredRewardWidget(Clone)/clickArea");
                StepThroughSpellPoints();
                Frames.Tap(Summary + "/continueButton");
                WaitForMain();

                Cheat(new[] { "Economy", "Rewards", "Finish win count" });
                CollectWinCount();
                Frames.Tap(Widgets + "CurrenciesRewardWidget(Clone)/clickArea");
                // The hero shows for a second, its mana too, before a tap hides it.
                Frames.Tap(Widgets + "UnlockedHeroesRewardWidget(Clone)");
                for (int i = 0; i < 60; i++)
                {
                    UnityEngine.Engine.Frame();
                }
                Assert.True(Taps.Find(Widgets + "UnlockedHeroesRewardWidget(Clone)/unlockWidget/manaWidgets0/animator").GetComponent<UnityEngine.Animator>().GetBool("IsVisible"));
                Frames.Tap(Widgets + "UnlockedHeroesRewardWidget(Clone)");
                Frames.Tap(Widgets + "SkinFragmentRewardWidget(Clone)/clickArea");
                StepThroughSpellPoints();
                Frames.Tap(Summary + "/continueButton");

                WaitForMain();
                Assert.False(GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero(2).IsLocked());
            }
        }

        /// <summary>The start hero holds one fragment of its second skin (the skin is discovered).</summary>
        private static void HoldingAFragment(JObject account)
        {
            account["heroList"][0]["skinIdToFragments"] = new JArray(new JObject { ["skinId"] = 12, ["fragments"] = 1 });
        }

        private static void CollectWinCount()
        {
            Frames.Tap(Main + "tabView/content/MapTab(Clone)/winCountWidget/collectButton");
            Frames.RunUntil(() => Open<RewardsDialog>() != null, "The rewards dialog did not open.");
        }

        /// <summary>The spell-point screen of two spells: each spell's show skipped, then hidden.</summary>
        private static void StepThroughSpellPoints()
        {
            for (int i = 0; i < 4; i++)
            {
                Frames.Tap(Widgets + "SpellPointsRewardWidget(Clone)");
            }
        }

        private static int SpellPoints(JObject account)
        {
            return account["heroList"].SelectMany(hero => hero["spellTree"]["spellSlotList"]).Sum(spell => (int)spell["spellPoints"]);
        }

        private static PlayerRun Developer(Action<JObject> prepare = null)
        {
            return AccountChangesTests.Developer(prepare);
        }

        private static void WaitForMain()
        {
            AccountChangesTests.WaitForMain();
        }

        /// <summary>
        /// The cheats, each by its categories once the backend has answered it, then "Reload game"
        /// at the cheats' root, which brings the menu back with the account.
        /// </summary>
        private static void Cheat(params string[][] paths)
        {
            int executed = 0;
            Action<ToastVO> onToast = toast => executed += toast.Message.Localize() == "Cheat Executed" ? 1 : 0;
            GlobalContext.GetSignal<ShowToastSignal>().AddListener(onToast);
            Frames.Tap(Main + "tabView/content/MapTab(Clone)/settingsButton");
            Frames.Tap("DialogController/GameOptionsDialog(Clone)/cheatButton");
            Frames.Tap("DialogController/PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button");
            foreach (string[] path in paths)
            {
                int before = executed;
                for (int i = 0; i < path.Length - 1; i++)
                {
                    Frames.Tap(Cheats + "container/Btn_Cat_" + path[i]);
                }
                Frames.Tap(Cheats + "container/Btn_Cheat_" + path[path.Length - 1]);
                Frames.RunUntil(() => executed > before, "The cheat got no answer.");
                for (int i = 0; i < path.Length - 1; i++)
                {
                    Frames.Tap(Cheats + "categoryButton");
                }
            }
            GlobalContext.GetSignal<ShowToastSignal>().RemoveListener(onToast);
            Frames.Tap(Cheats + "container/Btn_Cheat_Reload game");
            Frames.RunUntil(() => Open<MainDialog>() == null, "The game did not reload.");
            WaitForMain();
        }

        private static T Open<T>() where T : ADialog
        {
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }
    }
}
