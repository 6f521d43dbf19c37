/*
 * Plays the menu tutorials that run in a fixed order, one test per step of tutorial progress, on a
 * returning account that the backend holds. Each test builds that account through Menu (progress
 * set, the asynchronous tutorials 101 to 115 marked done, optional edits to the JSON) and brings
 * it to the menu. It then calls Play with tap path lines until a condition holds: the shown key,
 * the backend progress or an open dialog. Shown and Key read the visible dialogue or hint panel's
 * localization key from private fields by reflection, while Progress and Finished read the backend
 * account of the game state's current player. The tests share the GlobalContext collection, so
 * xUnit runs them one after another with the other tests in it.
 */
using System;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Tutorial
{
    /// <summary>
    /// The ordered menu tutorials after the first fight, each from a menu started at its tutorial
    /// progress (the account as the backend holds it), played by the player's tap lines.
    /// </summary>
    [Collection("GlobalContext")]
    public class MenuTutorialOrderedTests
    {
        /// <summary>
        /// Root of every dialog's hierarchy path; the tap lines name objects by these
        /// slash-separated paths.
        /// </summary>
        private const string D = "DialogController/";
        private const string Tabs = D + "MainDialog(Clone)/tabView/content/";
        /// <summary>
        /// Click areas of the tutorial's dialogue panel and hint panel; tapping them moves the
        /// current tutorial step on.
        /// </summary>
        private const string Dialogue = "MenuTutorialController/Controller/instanceContainer/DialoguePanel(Clone)/clickArea";
        private const string Hint = "MenuTutorialController/Controller/instanceContainer/UiPanel(Clone)/clickArea";
        /// <summary>
        /// Prefix only: the tests append "1" or "2" for the first or second map slot.
        /// </summary>
        private const string MapSlot = "[WorldContainer]/World(Clone)/maps0/MapSlot_1_";
        private const string SpellTreeButton = Tabs + "HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)/spellTreeButton";
        private const string HeroLevelUp = D + "HeroLevelUpDialog(Clone)/clickArea";
        private const string Upgrade = D + "SpellUpgradeDialog(Clone)/ClickArea";
        private const string FirstSpell = D + "SpellTreeDialog(Clone)/collectionWidget/layouter/categoryWidgetPrefab(Clone)/entryPrefab(Clone)/button";

        /// <summary>
        /// Replaced by each Play call with a reader over that call's lines, which is why Play,
        /// NewSpell and DeckSlot are instance members.
        /// </summary>
        private Taps taps;

        [Fact]
        public void StartQuestLeadsFromTheQuestSlotToTheStartedQuest()
        {
            using (PlayerRun run = Menu("start-quest-player", 1))
            {
                // With no lines, Play only runs frames until the opening dialogue shows.
                Play(() => Shows("tutorial_startquest_opening_1"));
                Play(() => Shows("tutorial_startquest_hint1_title"), Dialogue);
                Play(() => Shows("tutorial_startquest_hint2_title"), MapSlot + "1");
                // A hero is picked in the quest details and the quest started; the third hint
                // waits for that, and the back key then ends the step with progress 2 on the
                // backend.
                Play(() => Shows("tutorial_startquest_hint3_title"),
                    D + "QuestDetailsDialog(Clone)/heroSelectionWidget/selectionListContainer[1]/heroListCellPrefab(Clone)/button",
                    D + "QuestDetailsDialog(Clone)/startButton");
                Play(() => Progress(run) == 2, "back");
            }
        }

        [Fact]
        public void UpgradeSpellLeadsThroughTheSpellTreeToTheUpgradeAndBackToTheFight()
        {
            // One slotted spell is given points, so the tutorial has a spell to upgrade.
            using (PlayerRun run = Menu("upgrade-spell-player", 2, account => SpellPoints(account, 1)))
            {
                Play(() => Shows("tutorial_upgradespell_opening_1"));
                // "-" is a hint shown without a title panel.
                Play(() => Shows("-"), Dialogue);
                Play(() => Shows("tutorial_upgradespell_hint2_title"), Hint);
                Play(() => Shows("tutorial_upgradespell_hint3_title"), SpellTreeButton);
                Play(() => Shows("tutorial_upgradespell_hint5_title"), FirstSpell);
                // Progress reaches 3 at the upgrade tap, before its presentation has been clicked
                // through.
                Play(() => Progress(run) == 3, D + "SpellDetailsDialog(Clone)/footer/UpgradeButton");
                // The upgrade's presentation (its click area skips it to the level-up, to its result,
                // then closes it), then the hero's level-up (the first level-up costs no XP: skip, hide).
                Play(() => Shows("tutorial_upgradespell_closing_1"), Upgrade, Upgrade, Upgrade, HeroLevelUp, HeroLevelUp);
                Play(() => Shows("tutorial_upgradespell_hint6_title"), Dialogue);
                // Its last hints: to close the spell tree (by its button), to the map, then to the
                // fight (the options count as its start).
                Play(() => Context("CloseSpellTree(Clone)"), Hint);
                Play(() => GetMainDialog().IsTabOpened(EMainDialogTabs.Map) && Shows("-"), D + "SpellTreeDialog(Clone)/closeButton", Hint);
                // Tapping the settings button counts as the fight's start, which ends the
                // tutorial, so no menu tutorial is active afterwards.
                Play(() => !Running(), Tabs + "MapTab(Clone)/settingsButton");
            }
        }

        [Fact]
        public void StartQuest2PointsAtTheSecondQuestAndIsSkippedWhileOnlyTheFirstRuns()
        {
            // The second quest is free while the first runs, so step 3 points at slot 2; tapping
            // it passes progress 4 and opens the quest details.
            using (PlayerRun run = Menu("start-quest2-player", 3, account =>
            {
                SecondQuest(account);
                StartFirstQuest(account);
            }))
            {
                Play(() => Shows("tutorial_startquest2_hint1_title"));
                Play(() => Progress(run) == 4 && Open<QuestDetailsDialog>(), MapSlot + "2");
            }
            // With only the first quest, which is running, step 3 is passed with no taps and
            // nothing stays active.
            using (PlayerRun run = Menu("running-quest-player", 3, StartFirstQuest))
            {
                Play(() => Progress(run) == 4);
                Assert.False(Running());
            }
        }

        [Fact]
        public void UpgradeSpell2ShowsItsHintThenTheHeroes()
        {
            // Two spells are made upgradable for this step.
            using (PlayerRun run = Menu("upgrade-spell2-player", 4, account => SpellPoints(account, 2)))
            {
                Play(() => Shows("tutorial_upgradespell2_hint1_title"));
                Play(() => Progress(run) == 5 && Shows("-"), Hint);
                Play(() => GetMainDialog().IsTabOpened(EMainDialogTabs.HeroSelection) && !Running(), Hint);
            }
        }

        [Fact]
        public void ReminderPointsAtTheQuestsNotStartedAndTheHeroLevelUpComesWithTheFirstUpgrade()
        {
            using (PlayerRun run = Menu("reminder-player", 5, account =>
            {
                SpellPoints(account, 1);
                SecondQuest(account);
            }))
            {
                Play(() => Shows("tutorial_reminder_quest_1"));
                Play(() => Shows("tutorial_reminder_hint2_title"), Dialogue);
                Play(() => !Running(), Hint);
                // The reminder passes no progress on; the hero's level 2 skips it, and the level-up
                // shows in the spell tree where it came.
                Assert.Equal(5, Progress(run));
                // The spell tree is opened through the second tab button, and an upgrade there
                // brings the hero level-up dialogue, whose tap moves progress from 5 to 7.
                Play(() => Open<SpellTreeDialog>(), D + "MainDialog(Clone)/tabBar/TabButton(Clone)[1]", SpellTreeButton);
                Play(() => Shows("tutorial_herolevelup_opening_1"), FirstSpell, D + "SpellDetailsDialog(Clone)/footer/UpgradeButton", Upgrade, Upgrade, Upgrade, HeroLevelUp, HeroLevelUp);
                Play(() => Progress(run) == 7, Dialogue);
            }
        }

        [Fact]
        public void ReminderPointsAtTheQuestRewardReadyToPickUp()
        {
            using (PlayerRun run = Menu("pickup-reminder-player", 5, account => StartFirstQuest(account, 0)))
            {
                Play(() => Shows("tutorial_reminder_pickup_1"));
            }
        }

        [Fact]
        public void DeckbuildPutsTheUnlockedSpellIntoTheDeckAfterTheSkippedHeroLevelUp()
        {
            using (PlayerRun run = Menu("deckbuild-player", 6, account =>
            {
                // The start hero is raised to level 2, and the last spell with a negative slot
                // index (not in the deck) is given level 1.
                JObject hero = (JObject)account["heroList"][0];
                hero["level"] = 2;
                JObject heal = (JObject)hero["spellTree"]["spellSlotList"].Last(spell => (int)spell["slotIndex"] < 0);
                heal["level"] = 1;
            }))
            {
                // Level 2 outside the spell tree: the level-up is skipped.
                Play(() => Shows("tutorial_deckbuild_opening_1"));
                // Progress is already 7 when the opening shows, so step 6 was passed without being
                // shown.
                Assert.Equal(7, Progress(run));
                Play(() => Shows("-"), Dialogue);
                Play(() => Shows("tutorial_deckbuild_hint2_title"), Hint);
                Play(() => Shows("tutorial_deckbuild_hint3_title"), SpellTreeButton);
                // NewSpell() runs while this argument list is built, before Play, so the spell
                // tree must already be open; the previous Play waited for that.
                Play(() => Shows("tutorial_deckbuild_hint4_title"), NewSpell(), D + "SpellDetailsDialog(Clone)/footer/SelectButton");
                // DeckSlot() reads the spell being assigned, which the previous Play's
                // SelectButton tap has set.
                Play(() => Progress(run) == 8, DeckSlot());
                Play(() => Shows("tutorial_deckbuild_closing_1"));
            }
        }

        [Fact]
        public void NoKeysThenCollectKeysLeadToTheShopsFreeKeys()
        {
            // Asynchronous: they come while the ordered tutorial waits (no spell points to upgrade).
            using (PlayerRun run = Menu("keys-player", 2, account => account["nextHeroKeysTimeLeft"] = -1))
            {
                Play(() => Shows("tutorial_nokeys_opening_1"));
                Play(() => Shows("tutorial_collectkeys_opening_1"), Dialogue);
                // Tutorial 9 is stored as done once its dialogue is tapped, before tutorial 10's
                // hint.
                Play(() => Finished(run).Contains(9) && Shows("-"), Dialogue);
                Play(() => Shows("tutorial_collectkeys_hint1_title"), Hint);
                Play(() => Shows("tutorial_collectkeys_closing_1"), Tabs + "ShopTab(Clone)/categories2/availableUIPacks1/Button",
                    D + "RewardsDialog(Clone)/rewardWidgetContainer/HeroKeysRewardWidget(Clone)/clickArea");
                Assert.Contains(10, Finished(run));
                // The ordered progress stays at 2 through both asynchronous tutorials.
                Assert.Equal(2, Progress(run));
            }
        }

        [Fact]
        public void CollectKeysFinishesWhenTheKeysAreCollectedWhileItShowsTheShop()
        {
            using (PlayerRun run = Menu("early-keys-player", 2, account => account["nextHeroKeysTimeLeft"] = -1))
            {
                Play(() => Shows("tutorial_nokeys_opening_1"));
                Play(() => Shows("tutorial_collectkeys_opening_1"), Dialogue);
                Play(() => Finished(run).Contains(9) && Shows("-"), Dialogue);
                Play(() => GetMainDialog().IsTabOpened(EMainDialogTabs.Shop), Hint);
                // The free keys taken as the shop shows (as their button does), before the tutorial
                // points at them.
                GlobalContext.GetSignal<BuyShopPackageSignal>().Dispatch(GlobalContext.GetService<ShopPackageService>().GetKeyPackage());
                Play(() => Shows("tutorial_collectkeys_closing_1"), D + "RewardsDialog(Clone)/rewardWidgetContainer/HeroKeysRewardWidget(Clone)/clickArea");
                Assert.Contains(10, Finished(run));
            }
        }

        /// <summary>
        /// The menu of an account at the tutorial progress, its free keys collected (no keys
        /// tutorial) unless the preparation says otherwise.
        /// </summary>
        private static PlayerRun Menu(string playerId, int progress, Action<JObject> prepare = null)
        {
            PlayerRun run = PlayerRun.Returning(playerId, account =>
            {
                account["tutorialProgress"] = progress;
                account["nextHeroKeysTimeLeft"] = 0;
                // The other asynchronous tutorials (Data/Tutorial/MenuAsync.json) done.
                account["asynchronousTutorialProgress"] = new JArray(Enumerable.Range(101, 15));
                // Runs after the defaults, so a test's preparation can overwrite them, as the keys
                // tests do with nextHeroKeysTimeLeft.
                prepare?.Invoke(account);
            });
            run.ToTheMenu();
            return run;
        }

        /// <summary>The start hero's first spells get their next upgrade's spell points.</summary>
        private static void SpellPoints(JObject account, int spells)
        {
            // Only spells with a slot index of 0 or more are taken, in list order; with spells = 2
            // the first two of them get 5 points each.
            foreach (JToken spell in account["heroList"][0]["spellTree"]["spellSlotList"].Where(spell => (int)spell["slotIndex"] >= 0).Take(spells))
            {
                spell["spellPoints"] = 5;
            }
        }

        private static void StartFirstQuest(JObject account)
        {
            // A duration of 1800 keeps the quest running, while the pickup reminder test passes 0
            // so that its reward is ready.
            StartFirstQuest(account, 1800);
        }

        private static void StartFirstQuest(JObject account, int duration)
        {
            JObject reward = (JObject)Slot(account, 101)["mapReward"];
            SuperSpellSaga.Backend.AccountStore.StartTimer(reward, duration);
            // The first hero's definition id is assigned, as if that hero had been sent on the
            // quest.
            reward["assignedHeroes"] = new JArray(account["heroList"][0]["heroDefinitionId"]);
        }

        /// <summary>A second quest, not started, in the first stage's second slot.</summary>
        private static void SecondQuest(JObject account)
        {
            // DeepClone gives slot 102 its own copy of slot 101's reward, and the new id keeps the
            // two apart.
            JObject second = (JObject)Slot(account, 101)["mapReward"].DeepClone();
            second["id"] = "second-quest";
            Slot(account, 102)["mapReward"] = second;
        }

        private static JObject Slot(JObject account, int mapSlotDefinitionId)
        {
            // First throws when the account has no slot with that definition id.
            return (JObject)account["mapSlotList"].First(slot => (int)slot["mapSlotDefinitionId"] == mapSlotDefinitionId);
        }

        private string NewSpell()
        {
            SpellTreeDialog tree = UnityEngine.Object.FindObjectOfType<SpellTreeDialog>();
            // The first spell whose default slot index is negative, the one that Deckbuild
            // unlocks; its widget's hierarchy path is built for a tap.
            var heal = tree.Hero.SpellTree.SpellList.First(spell => spell.SpellSlotDefinition.DefaultSlotIndex < 0);
            return Taps.PathOf(tree.CollectionWidget.GetSpellWidget(heal).transform) + "/button";
        }

        private string DeckSlot()
        {
            SpellTreeDialog tree = UnityEngine.Object.FindObjectOfType<SpellTreeDialog>();
            // The deck slot whose spell shares a category with the spell being assigned, so the
            // selected spell replaces it.
            var slot = tree.Hero.SpellTree.DeckSlots.First(deckSlot => deckSlot.Spell.SpellDefinition.Category == tree.AssigningSpell.SpellDefinition.Category);
            return Taps.PathOf(tree.DeckWidget.GetSlotWidget(slot.Spell).transform) + "/clickArea";
        }

        private static int Progress(PlayerRun run)
        {
            // Looks up the game state's current player on the backend, not an id passed in.
            return (int)run.Backend.Accounts.Find(GlobalContext.GetModel<IGameState>().User.PlayerId)["tutorialProgress"];
        }

        private static int[] Finished(PlayerRun run)
        {
            return run.Backend.Accounts.Find(GlobalContext.GetModel<IGameState>().User.PlayerId)["asynchronousTutorialProgress"].Select(id => (int)id).ToArray();
        }

        private static bool Running()
        {
            // True while a menu tutorial runs, which is what the tests check once a tutorial
            // should have ended or been skipped.
            return GlobalContext.GetService<Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services.TutorialService>().IsMenuTutorialActive;
        }

        private static MainDialog GetMainDialog()
        {
            return UnityEngine.Object.FindObjectOfType<MainDialog>();
        }

        private static bool Open<T>() where T : ADialog
        {
            // Includes inactive objects, then keeps only dialogs whose IsOpen holds; it returns a
            // bool here, unlike in the asynchronous tests.
            return UnityEngine.Object.FindObjectsOfType<T>(true).Any(dialog => dialog.IsOpen);
        }

        /// <summary>
        /// The shown dialogue line's key, or the shown hint's title key ("-" for a hint without a
        /// title), as the player prints them.
        /// </summary>
        private static bool Shows(string key)
        {
            // Shown returns null when no panel is up, so no key string matches then.
            return Shown() == key;
        }

        /// <summary>Whether the shown hint holds the context panel of that name.</summary>
        private static bool Context(string name)
        {
            // Without the true argument, only active context panels are found.
            return UnityEngine.Object.FindObjectsOfType<TutorialUiContextPanelScript>().Any(panel => panel.name == name);
        }

        private static string Shown()
        {
            DialogueTutorialPanelScript dialogue = UnityEngine.Object.FindObjectOfType<DialogueTutorialPanelScript>();
            if (dialogue != null)
            {
                // A dialogue panel wins over a hint when both exist.
                return Key(dialogue.DialogTxt);
            }
            TutorialUIPanelScript hint = UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>();
            if (hint == null)
            {
                return null;
            }
            // A hint whose title panel is inactive reads as "-", whatever its text.
            bool titled = Field<RectTransform>(hint, "titlePanel").gameObject.activeSelf;
            return titled ? Key(Field<LocalizedTextComponent>(hint, "headlineText")) : "-";
        }

        private static string Key(LocalizedTextComponent text)
        {
            object given = Field<object>(text, "localizedText");
            // When the private field holds no LocalizedText, the component's Key property is read
            // instead.
            return given is LocalizedText ? Field<string>(given, "key") : text.Key;
        }

        private static T Field<T>(object owner, string name) where T : class
        {
            // GetField looks up a non-public instance field on the runtime type; a missing name
            // makes GetValue throw, and a value of another type comes back as null.
            return owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner) as T;
        }

        /// <summary>The tap lines as the player takes them, frames run until the state is reached.</summary>
        private void Play(Func<bool> until, params string[] lines)
        {
            // The lines are joined by newlines so that Taps reads them one per line.
            taps = new Taps(new StringReader(string.Join("\n", lines)));
            // The condition is checked before each frame, so a state that is already reached runs
            // none; 3000 frames is the limit.
            for (int frame = 0; frame < 3000 && !until(); frame++)
            {
                Engine.Frame();
                // Taps are handed on after each frame.
                taps.Deliver();
                // The backend stand-in answers on its own thread.
                System.Threading.Thread.Sleep(2);
            }
            // The failure message names the lines and the key shown at that moment, or "nothing".
            Assert.True(until(), "Not reached by: " + string.Join(" | ", lines) + " (shown: " + (Shown() ?? "nothing") + ")");
        }
    }
}
