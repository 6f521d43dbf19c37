/*
 * Drives the menu's dialogs from a returning player's start by feeding scripted input lines and
 * stepping frames until a condition on the game's models, the backend's account JSON or the open
 * dialogs holds. Menu prepares the account, reaches the menu and records each popup's message key
 * in popups. Play installs a fresh Taps reader over the lines and steps up to 3000 frames, and
 * Quest wraps Play to run a map slot's quest. Cells, Open and Keys read the scene or the account,
 * and CastWaterBolts drives match input by swiping chains on the grid. The GlobalContext
 * collection keeps xUnit from running these tests in parallel with others that share that context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.EmoteSelection;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Services;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using SuperSpellSaga.Backend;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Dialogs
{
    /// <summary>
    /// The menu's dialogs, the shop, the map, the emotes and a match, each played by the lines
    /// the README gives (taps, typing, the back key) from a returning player's start.
    /// </summary>
    [Collection("GlobalContext")]
    public class MenuDialogsTests
    {
        /// <summary>
        /// Hierarchy path of the main dialog; MapTab builds on it, so a change to the main dialog's
        /// path reaches both through this one constant.
        /// </summary>
        private const string Main = "DialogController/MainDialog(Clone)/";
        private const string MapTab = Main + "tabView/content/MapTab(Clone)/";
        /// <summary>
        /// OK button of a popup; tests tap it to dismiss a popup before the next step can reach the
        /// dialog beneath.
        /// </summary>
        private const string PopupOk = "DialogController/PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button";
        private const string Dialog = "DialogController/QuestDetailsDialog(Clone)/";
        /// <summary>
        /// Hero list of the quest details dialog; the "[1]" suffix picks one of the same-named
        /// selection list containers, and the hero cells inside it are tapped to fill a quest.
        /// </summary>
        private const string Heroes = Dialog + "heroSelectionWidget/selectionListContainer[1]/";

        // The message keys of the popups that open, in order.
        private readonly List<string> popups = new List<string>();
        /// <summary>
        /// Replaced by each Play call, so the frame loop only delivers the lines of the current
        /// step.
        /// </summary>
        private Taps taps;

        [Fact]
        public void TheLanguageIsChangedToTheSecondOne()
        {
            using (Menu("language-player"))
            {
                // Taps settings, then the language button, then the cell under layout[1]; the step
                // passes once the localization service's current language is named "Deutsch".
                Play(() => GlobalContext.GetService<LocalizationService>().GetCurrentLanguage().LanguageName == "Deutsch",
                    MapTab + "settingsButton", "DialogController/GameOptionsDialog(Clone)/setLanguageButton",
                    "DialogController/LanguageSelectionDialog(Clone)/languageList/layout[1]/LanguageCell(Clone)/button");
            }
        }

        [Fact]
        public void AClanIsCreatedOnceItsNameIsLongEnough()
        {
            // The prepare action moves the account to area 3, stage 31 before the client loads it,
            // rather than starting at the data's first area.
            using (Menu("clan-player", account => { account["areaDefinitionId"] = 3; account["stageDefinitionId"] = 31; }))
            {
                // Create is tapped before any name is typed, so exactly one popup is expected, and
                // it must carry the name-description key.
                Play(() => popups.Count > 0, Main + "tabBar/TabButton(Clone)[4]", Main + "tabView/content/ClanTab(Clone)/clanCreateButton",
                    "DialogController/ClanModifyDialog(Clone)/createButton");
                Assert.Equal("label_ex_clanName_desc", popups.Single());

                // OK dismisses the popup, the name is typed and create is tapped again; the
                // null-conditional covers frames in which the player has no clan info yet.
                Play(() => GlobalContext.GetService<ClanService>().GetPlayerClanInfo()?.ClanName == "Wizards", PopupOk,
                    "type DialogController/ClanModifyDialog(Clone)/clanNameInputField = Wizards", "DialogController/ClanModifyDialog(Clone)/createButton");

                // Its details show the clan (the details widget is not hidden with its score tooltip).
                Play(() => Open<ClanDetailsDialog>()?.transform.Find("detailsWidget/nameTxt") is Transform name && name.gameObject.activeInHierarchy
                    && name.GetComponent<TMPro.TMP_Text>().text == "Wizards", Main + "tabView/content/ClanTab(Clone)/clanDetailsButton");
            }
        }

        [Fact]
        public void TheLeaderboardAndTheHallOfFameListThePlayer()
        {
            // Both scores are set above zero before the start so the player has an entry on both
            // the leaderboard and the hall of fame.
            using (Menu("ranked-player", account => { account["scoreObject"]["score"] = 120; account["scoreObject"]["hallOfFameScore"] = 80; }))
            {
                // One shown cell in the open LeaderboardDialog means the list holds the player
                // alone.
                Play(() => Cells<PlayerLeaderboardListCellRenderer>("LeaderboardDialog") == 1,
                    Main + "tabBar/TabButton(Clone)[3]", Main + "tabView/content/SocialTab(Clone)/leaderboardButton");
                // "back" closes the leaderboard first, so the hall of fame button on the social
                // tab can be reached.
                Play(() => Cells<PlayerLeaderboardListCellRenderer>("HallOfFameDialog") == 1,
                    "back", Main + "tabView/content/SocialTab(Clone)/hallOfFameButton");
            }
        }

        [Fact]
        public void TheWorldMapOpensWithAFramePerArea()
        {
            using (Menu("traveller"))
            {
                Play(() => Open<WorldMapDialog>() != null, MapTab + "worldMapButton");
                // GetComponentsInChildren leaves out inactive children by default, so this counts
                // the shown frames only.
                Assert.Equal(4, Open<WorldMapDialog>().GetComponentsInChildren<WorldMapFrameWidget>().Length);
            }
        }

        [Fact]
        public void TheAchievementsButtonShowsTheAchievementsTab()
        {
            using (Menu("achiever"))
            {
                // The step passes only when the profile is open with its second tab focused, which
                // shows the button opens that tab directly.
                Play(() => Open<PlayerProfileDialog>() != null && Open<PlayerProfileDialog>().GetComponentInChildren<TabView>().FocusedTabIndex == 1,
                    MapTab + "achievementButton");
                Assert.Equal(1, Cells<PlayerStatAchievementCell>("PlayerProfileDialog"));
            }
        }

        [Fact]
        public void TheIdleRewardAndTheHeroKeyPackageAreCollectedFromTheirSlots()
        {
            // The DEVELOPER account level is set before the start; the test then reaches the cheat
            // dialog through the options dialog's cheat button.
            using (PlayerRun run = Menu("free-player", account => { account["accountLevel"] = "DEVELOPER"; }))
            {
                JObject account = run.Backend.Accounts.Find("free-player");
                int soft = (int)account["softCurrency"];
                // The account object is read live on every frame, so the rise over the saved soft
                // currency shows the backend credited the idle reward; both back lines close the
                // cheat and options dialogs before the shop tab is opened.
                Play(() => Open<RewardsDialog>() != null && (int)account["softCurrency"] > soft, MapTab + "settingsButton",
                    "DialogController/GameOptionsDialog(Clone)/cheatButton", PopupOk, "DialogController/CheatDialog(Clone)/container/Btn_Cat_Economy",
                    "DialogController/CheatDialog(Clone)/container/Btn_Cat_Rewards", "DialogController/CheatDialog(Clone)/container/Btn_Cheat_Reset idle reward",
                    "back", "back", Main + "tabBar/TabButton(Clone)", Main + "tabView/content/ShopTab(Clone)/categories2/availableUIPacks0/Button");

                // The rewards dialog's intro waits for an animation no placeholder plays: it closes as its owner would.
                Open<RewardsDialog>().RequestClose();
                // Keys are summed before the second pack so that any increase afterwards is the
                // hero key package's.
                int keys = Keys(account);
                Play(() => Open<RewardsDialog>() != null && Keys(account) > keys, Main + "tabView/content/ShopTab(Clone)/categories2/availableUIPacks1/Button");
                // The intro's name label shows the package's name.
                Assert.Equal("SHOP_KEYS_NAME", Frames.Shown("DialogController/RewardsDialog(Clone)/introContainer/ShopRewardIntro(Clone)/packageNameTxt"));
            }
        }

        // The data's sixth emote (Emote_Wow), which a new account holds locked.
        private const int WowEmoteId = 6;

        [Fact]
        public void TheEmoteSelectionShowsFiveChosenEmotesAndPutsAnUnlockedOneIntoASlot()
        {
            using (PlayerRun run = Menu("emote-player", account => { account["accountLevel"] = "DEVELOPER"; }))
            {
                Play(() => Open<EmoteSelectionDialog>() != null, MapTab + "settingsButton", "DialogController/GameOptionsDialog(Clone)/cheatButton", PopupOk,
                    "DialogController/CheatDialog(Clone)/container/Btn_Cat_Misc", "DialogController/CheatDialog(Clone)/container/Btn_Cheat_Show Emote selection");
                // The emote storage counts five selected emotes before any change.
                Assert.Equal(5, GlobalContext.GetModel<IGameState>().User.EmoteStorage.GetEmotes().Count(emote => emote.IsSelected));
                // The dialog's unlock-all (the "unlockEmotes" cheat), then the sixth emote into the third slot (user/setemote).
                string dialog = "DialogController/EmoteSelectionDialog(Clone)/";
                JObject account = run.Backend.Accounts.Find("emote-player");
                // selectedEmotes[2] is the third slot of the account's JSON array; the step passes
                // once the backend has stored the sixth emote's id there.
                Play(() => (int)account["selectedEmotes"][2] == WowEmoteId, dialog + "unlockAllButton", dialog + "listContainer/cellPrefab(Clone)[5]/button",
                    dialog + "assignPanel/slotContainer/cellPrefab(Clone)[2]/button");
            }
        }

        [Fact]
        public void TwoQuestsRunSideBySideOnTwoStages()
        {
            // Returning is used without Menu because the account must be changed before ToTheMenu
            // loads it; no popups are recorded in this test.
            using (PlayerRun run = PlayerRun.Returning("questing-player"))
            {
                // The second stage of the second area: its quest slot besides the first stage's; a
                // second hero for it, as a hero on a quest goes on no other.
                JObject account = run.Backend.Accounts.Find("questing-player");
                // Area, stage and hero changes all come before ToTheMenu, so the client starts
                // with both stages and both heroes.
                run.Backend.Accounts.NextArea(account);
                run.Backend.Accounts.NextStage(account);
                run.Backend.Accounts.UnlockHero(account, 2);
                run.ToTheMenu();
                // The first hero alone on the first quest (the auto-fill would take both, the second as its support).
                Quest("MapSlot_2_1", "startButton", Heroes + "heroListCellPrefab(Clone)/button");
                Quest("MapSlot_2_2", "currencyButton", Dialog + "autoFillWidget/autoFillButton");
                // Both quests must be running at the same moment, one in each slot.
                Assert.Equal(2, GlobalContext.GetModel<IGameState>().User.MapSlots.Count(slot => slot.HasActiveMapReward() && slot.ActiveMapReward.GetState() == MapReward.ERewardStates.Running));
            }
        }

        /// <summary>
        /// A quest's support slot: quest/start keeps the support hero beside the main one, the
        /// dialog shows its bonus (its level times the game's 7 %), and the quest's reward, sped up,
        /// is raised by the quest's bonus as the game reckons it (MapRewardService.GetQuestSupportBonus).
        /// </summary>
        [Fact]
        public void AQuestsSupportHeroShowsItsBonusAndRaisesTheQuestsReward()
        {
            using (PlayerRun run = PlayerRun.Returning("supported-player"))
            {
                // A support hero of level 15 (+105 %), so the raised reward lies above the quest's own 20 to 40 soft currency.
                JObject account = run.Backend.Accounts.Find("supported-player");
                // The second hero is unlocked and raised to level 15 before the start, so the
                // client sees it at that level.
                run.Backend.Accounts.UnlockHero(account, 2);
                AccountStore.FindHeroByDefinition(account, 2)["level"] = 15;
                int soft = (int)account["softCurrency"];
                run.ToTheMenu();
                Quest("MapSlot_1_1", "startButton", Heroes + "heroListCellPrefab(Clone)/button", Dialog + "slotListWidget/slots1/button", Heroes + "heroListCellPrefab(Clone)[1]/button");
                // The account's slot entry holds the started quest, whose assigned heroes list the
                // main hero first and the support second.
                JObject quest = (JObject)account["mapSlotList"].Single(slot => (int)slot["mapSlotDefinitionId"] == 101)["mapReward"];
                Assert.Equal(new[] { 1, 2 }, quest["assignedHeroes"].Select(id => (int)id));

                MapReward started = GlobalContext.GetModel<IGameState>().User.MapSlots.Single(slot => slot.MapSlotDefinition.name == "MapSlot_1_1").ActiveMapReward;
                // The bonus is taken from the game's own reckoning of the started reward, not
                // worked out in the test.
                float bonus = GlobalContext.GetService<MapRewardService>().GetQuestSupportBonus(started);
                // Reopening the slot shows the bonus; the label is its key with the argument in
                // brackets, as no text tables ship.
                Play(() => Open<QuestDetailsDialog>() != null && Frames.Shown(Dialog + "supportBonusWidget/bonusTxt") == "label_bonusPercentage(105)", "[WorldContainer]/World(Clone)/maps0/MapSlot_1_1");
                // The currency button speeds the quest up, so its reward is paid without waiting.
                Frames.Tap(Dialog + "currencyButton");
                string intro = "DialogController/RewardsDialog(Clone)/introContainer/QuestRewardIntro(Clone)/";
                Frames.RunUntil(() => (int)account["softCurrency"] > soft && Frames.Shown(intro + "supportBonusTxt") == "label_percentage(105)",
                    "The sped-up quest's reward did not show its bonus.");
                Frames.RunUntil(() => Taps.Find(intro + "supportSlots0")?.activeInHierarchy == true, "The quest's supporter did not show.");
                // The reward lies between the quest's bounds raised by the bonus: with a bonus of
                // 1.05, Math.Round(20 * 2.05) = 41 and Math.Round(40 * 2.05) = 82.
                Assert.InRange((int)account["softCurrency"] - soft, (int)Math.Round(20 * (1 + bonus)), (int)Math.Round(40 * (1 + bonus)));
            }
        }

        [Fact]
        public void ARewardWithNoConditionIsCollectedStraightOffTheMap()
        {
            using (PlayerRun run = Menu("finder"))
            {
                JObject account = run.Backend.Accounts.Find("finder");
                int soft = (int)account["softCurrency"];
                MapSlot slot = GlobalContext.GetModel<IGameState>().User.MapSlots.Single(s => s.MapSlotDefinition.name == "MapSlot_1_3");
                // The slot's reward is already finished when the menu opens, so a tap on the slot
                // collects it with no quest to run.
                Assert.Equal(MapReward.ERewardStates.Finished, slot.ActiveMapReward.GetState());
                // The second tab button is tapped first, then the slot on the world.
                Play(() => Open<RewardsDialog>() != null && (int)account["softCurrency"] > soft, Main + "tabBar/TabButton(Clone)[2]", "[WorldContainer]/World(Clone)/maps0/MapSlot_1_3");
            }
        }

        /// <summary>A returning player's start to the menu, the popups' messages noted.</summary>
        private PlayerRun Menu(string playerId, Action<JObject> prepare = null)
        {
            // The prepare action, when given, changes the account before the client loads it.
            PlayerRun run = PlayerRun.Returning(playerId, prepare);
            // The popup listener is added after the menu is reached, so popups opened during the
            // start are not recorded.
            run.ToTheMenu();
            // A text is its key between bars, as no text tables ship.
            GlobalContext.GetSignal<OpenDialogSignal>().AddListener(open =>
            {
                PopUpDialogContext popup = open.Context as PopUpDialogContext;
                if (popup != null)
                {
                    // Bars are trimmed and everything from the first "(" on is dropped:
                    // "|label_x(5)|" becomes "label_x", so assertions compare keys without
                    // arguments.
                    popups.Add(popup.MessageText.Localize().Trim('|').Split('(')[0]);
                }
            });
            return run;
        }

        /// <summary>The quest in the map slot: the slot tapped, its heroes filled by the taps, started by the button.</summary>
        private void Quest(string slot, string button, params string[] fill)
        {
            GameObject target = null;
            // Frames are stepped until the slot's component is on the map, so target holds its
            // object before its path is taken.
            Frames.RunUntil(() => (target = UnityEngine.Object.FindObjectsOfType<MapSlotComponent>().FirstOrDefault(c => c.name == slot)?.gameObject) != null, slot + " is not on the map.");
            // The slot's path, the fill taps, the start button and "back" are delivered in that
            // order; the step passes once the dialog is closed and the slot's reward is running.
            Play(() => Open<QuestDetailsDialog>() == null && GlobalContext.GetModel<IGameState>().User.MapSlots.Any(s => s.MapSlotDefinition.name == slot && s.ActiveMapReward.GetState() == MapReward.ERewardStates.Running),
                new[] { Taps.PathOf(target.transform) }.Concat(fill).Concat(new[] { Dialog + button, "back" }).ToArray());
        }

        /// <summary>The lines, as standard input gives them to the player, run until the condition holds.</summary>
        private void Play(Func<bool> until, params string[] lines)
        {
            // Lines are joined by newlines so the reader hands them out one by one, as standard
            // input would.
            taps = new Taps(new StringReader(string.Join("\n", lines)));
            // Each frame checks the condition first, so a condition that already holds steps no
            // frames.
            for (int frame = 0; frame < 3000 && !until(); frame++)
            {
                Engine.Frame();
                taps.Deliver();
                // The backend stand-in answers on its own thread.
                System.Threading.Thread.Sleep(2);
            }
            // The condition is checked once more after the loop, so a step that runs out of frames
            // fails with the lines that were tried.
            Assert.True(until(), "Not reached by: " + string.Join(" | ", lines));
        }

        /// <summary>A chain of the user's water bolts swiped, once nothing of the user's runs.</summary>
        internal static void CastWaterBolts(SuperSpellPlayer user)
        {
            IMatchPlayerInputModel input = GlobalContext.GetModel<IMatchPlayerInputModel>();
            IMatchCastModel casts = GlobalContext.GetModel<IMatchCastModel>();
            // Nothing is swiped while input is closed, a swipe runs, or a spell of the user's is
            // being cast or queued, so repeated calls add no overlapping chains.
            if (!input.InputAllowed || input.IsInputRunning || casts.IsCastingSpell(user) || casts.GetQueuedSpellCount(user) > 0)
            {
                return;
            }
            IGameGrid grid = GlobalContext.GetModel<IGridModel>().GetGrid(user);
            MatchInputService service = GlobalContext.GetService<MatchInputService>();
            // The water bolt entries are copied into a list before the chains are built, so the
            // grid is read afresh while each chain grows.
            foreach (IGridEntry card in grid.GetEntries().Where(entry => (entry.Attachment as SpellEntryAttachment)?.Spell.SpellDefinition.name == "Spell_WaterBolt").ToList())
            {
                SpellChain chain = new SpellChain(user);
                // The chain grows greedily: each pass adds the first entry not yet in it that the
                // input service accepts, and stops when none is left.
                for (IGridEntry next = card; next != null && service.CanEntryBeAddedToSpellChain(chain, next); )
                {
                    chain.Entries.Add(next);
                    next = grid.GetEntries().FirstOrDefault(entry => !chain.ContainsEntry(entry) && service.CanEntryBeAddedToSpellChain(chain, entry));
                }
                // Only a chain of two or more entries is swiped, and only the first such chain, as
                // the method returns at once.
                if (chain.ChainLength >= 2)
                {
                    GridVisualizer visuals = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(user);
                    // The chain's entries are mapped to their grid visualizers' objects, and those
                    // objects are touched in the chain's order.
                    Taps.Touch(chain.Entries.Select(entry => visuals.GetEntryVisualizer(entry).gameObject).ToList());
                    return;
                }
            }
        }

        private static int Keys(JObject account)
        {
            // A hero without a keys field counts as zero.
            return account["heroList"].Sum(hero => (int?)hero["keys"] ?? 0);
        }

        /// <summary>The shown cells of a kind in the open dialog of that name.</summary>
        private static int Cells<T>(string dialog) where T : Component
        {
            // Dialogs are matched by their type's name among all dialogs, inactive ones included,
            // and only open ones count; only active cells are counted.
            return UnityEngine.Object.FindObjectsOfType<ADialog>(true).Where(d => d.IsOpen && d.GetType().Name == dialog)
                .SelectMany(d => d.GetComponentsInChildren<T>()).Count(cell => cell.gameObject.activeInHierarchy);
        }

        private static T Open<T>() where T : ADialog
        {
            // Returns the first open dialog of the type, or null when none is open, which the step
            // conditions test for.
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }
    }
}
