/*
 * Plays whole player journeys by feeding tap paths and commands, as text lines, into the game
 * frame by frame. The journeys cover spell upgrades followed by the hero level-up, the
 * buy-currency fallback, token unlocks and deck swaps, a refused unlock, deck and replay shares,
 * the clan log and the clan training intro, boss matchmaking with an emote, and replay playback.
 * Each test starts a returning player through Menu or TokenMenu, and these also subscribe to the
 * open-dialog signal so that opened records every dialog by type name. Play reads the lines
 * through Taps and advances one engine frame per step until its condition holds or the frame
 * budget runs out. It then asserts the condition and reports the lines and the dialogs opened so
 * far.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using Assets._SuperSpellSaga.Scripts.Features.Replays.View;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.BuyCurrency;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroLevelUp;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellUpgrade;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.UnlockTokens;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Dialogs
{
    /// <summary>
    /// The spell upgrade and what follows it, the shares, the clan log's chat and spell sharing
    /// cells and the match's emotes, each played by the player's lines from a returning player's start.
    /// </summary>
    [Collection("GlobalContext")]
    public class SpellTreeSharesAndClanLogTests
    {
        private const string Main = "DialogController/MainDialog(Clone)/";
        private const string Tree = "DialogController/SpellTreeDialog(Clone)/";
        /// <summary>
        /// Path of the spell tree's category widget; appending entryPrefab(Clone) with an optional
        /// [n] index picks a spell entry.
        /// </summary>
        private const string Entries = Tree + "collectionWidget/layouter/categoryWidgetPrefab(Clone)";
        /// <summary>
        /// The upgrade dialog's click area, which the upgrade test taps three times in a row.
        /// </summary>
        private const string Upgrade = "DialogController/SpellUpgradeDialog(Clone)/ClickArea";
        private const string ClanTab = Main + "tabView/content/ClanTab(Clone)/";

        // The dialogs opened, by type name, in order.
        private readonly List<string> opened = new List<string>();

        [Fact]
        public void AnUpgradeClosesItsDialogAndTheHeroLevelUpFollowsBeforeASecondUpgrade()
        {
            // SpellPoints gives every unlocked spell of the active hero 5 points in the account
            // before the start.
            using (Menu("upgrading-player", account => SpellPoints(account, 5)))
            {
                // Opens the spell tree, then the first entry and its upgrade button, and taps the
                // upgrade dialog three times; the wait ends once exactly one level-up dialog was
                // opened and no upgrade dialog is open.
                Play(() => opened.Count(name => name == "HeroLevelUpDialog") == 1 && Open<SpellUpgradeDialog>() == null, SpellTree(),
                    Entries + "/entryPrefab(Clone)/button", "DialogController/SpellDetailsDialog(Clone)/footer/UpgradeButton", Upgrade, Upgrade, Upgrade);
                // Two taps close the level-up, then the second entry is upgraded; two details
                // openings in total plus an open upgrade dialog show that the second upgrade
                // starts only after the level-up.
                Play(() => opened.Count(name => name == "SpellDetailsDialog") == 2 && Open<SpellUpgradeDialog>() != null, "DialogController/HeroLevelUpDialog(Clone)/clickArea",
                    "DialogController/HeroLevelUpDialog(Clone)/clickArea", Entries + "/entryPrefab(Clone)[1]/button", "DialogController/SpellDetailsDialog(Clone)/footer/UpgradeButton");
            }
        }

        [Fact]
        public void AnUpgradeWithoutTheSoftCurrencyOpensTheBuyCurrencyDialog()
        {
            // With only 10 soft currency, the upgrade button leads to the buy currency dialog.
            using (Menu("poor-player", account => { SpellPoints(account, 5); account["softCurrency"] = 10; }))
            {
                Play(() => Open<BuyCurrencyDialog>() != null, SpellTree(), Entries + "/entryPrefab(Clone)/button", "DialogController/SpellDetailsDialog(Clone)/footer/UpgradeButton");
                // No upgrade dialog may be open alongside it.
                Assert.Null(Open<SpellUpgradeDialog>());
            }
        }

        [Fact]
        public void ASpellUnlockedWithTokensIsSwappedIntoTheDeck()
        {
            using (PlayerRun run = TokenMenu("unlocking-player"))
            {
                // Tapped three times after the unlock button to step through the unlock dialog.
                string unlock = "DialogController/SpellUnlockDialog(Clone)/clickArea";
                // The opened list proves that the unlock dialog appeared at some point, and the
                // wait also needs it closed again with the details dialog open.
                Play(() => Open<SpellDetailsDialog>() != null && Open<SpellUnlockDialog>() == null && opened.Contains("SpellUnlockDialog"), SpellTree(),
                    Entries + "/entryPrefab(Clone)[2]/button", "DialogController/SpellDetailsDialog(Clone)/footer/UnlockAvailableVisuals/UnlockButton", unlock, unlock, unlock);
                // The first unlock of the category took its 50 tokens; the next one asks its second cost.
                UnlockTokenService tokens = GlobalContext.GetService<UnlockTokenService>();
                // TokenMenu's 100 tokens minus the 50 taken by the unlock.
                Assert.Equal(50, tokens.GetUnlockTokens());
                // The water heal is looked up by its definition's name in the active hero's spell
                // list.
                Assert.Equal(100, tokens.GetRequiredTokens(GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero.SpellTree.SpellList.First(spell => spell.SpellDefinition.name == "Spell_WaterHeal")));
                // The unlocked spell's details offer no unlock button (it shows with the unlock's visuals).
                Assert.False(Taps.TakesTaps(Taps.Find("DialogController/SpellDetailsDialog(Clone)/footer/UnlockAvailableVisuals/UnlockButton")));
                // Select, then the first deck slot; Deck reads the model's card deck by spell name
                // until it holds the water heal.
                Play(() => Deck().Contains("Spell_WaterHeal"), "DialogController/SpellDetailsDialog(Clone)/footer/SelectButton", Tree + "spellDeckWidget/spellSlots0/clickArea");
            }
        }

        [Fact]
        public void ASecondTapOnTheDeckSlotWhileTheSpellFliesInOpensNoSpellDetails()
        {
            // The fire mage's water heal unlocked, out of the deck.
            using (Menu("double-tapping-player", account => ActiveHero(account)["spellTree"]["spellSlotList"].First(spell => (int)spell["spellDefinitionId"] == 104)["level"] = 1))
            {
                // Opens the spell tree only; the dialog instance is taken next.
                Play(() => Open<SpellTreeDialog>() != null, SpellTree());
                // Held in a local so that AssigningSpell can be polled across later frames.
                SpellTreeDialog tree = Open<SpellTreeDialog>();
                var heal = tree.Hero.SpellTree.SpellList.First(spell => spell.SpellDefinition.name == "Spell_WaterHeal");
                // The heal's entry path is built from its own widget's transform rather than from
                // an entry index; AssigningSpell being set after Select marks that a deck slot is
                // awaited.
                Play(() => tree.AssigningSpell != null, Taps.PathOf(tree.CollectionWidget.GetSpellWidget(heal).transform) + "/button",
                    "DialogController/SpellDetailsDialog(Clone)/footer/SelectButton");
                string slot = Tree + "spellDeckWidget/spellSlots0/clickArea";
                // The first slot tap, which starts the assignment.
                Frames.Tap(slot);
                // The spell's fly-in to the slot takes a second; the slot is tapped again meanwhile.
                Taps.Tap(Taps.Find(slot));
                // The wait ends when the assignment is cleared and the deck holds the heal.
                Play(() => tree.AssigningSpell == null && Deck().Contains("Spell_WaterHeal"));
                Assert.Null(Open<SpellDetailsDialog>());
                // Only the details dialog from the entry tap was ever opened, so the second slot
                // tap opened none.
                Assert.Equal(1, opened.Count(name => name == "SpellDetailsDialog"));
            }
        }

        /// <summary>A player in the third area (unlock tokens) with 100 tokens and a level 2 hero, at its menu.</summary>
        private PlayerRun TokenMenu(string name)
        {
            // Tokens and hero level 2 are written before the start; the two NextArea calls then
            // move the account on twice before Menu takes the run to the menu.
            PlayerRun run = PlayerRun.Returning(name, account => { account["unlockTokens"] = 100; ActiveHero(account)["level"] = 2; });
            JObject account = run.Backend.Accounts.Find(name);
            run.Backend.Accounts.NextArea(account);
            run.Backend.Accounts.NextArea(account);
            Menu(run);
            return run;
        }

        [Fact]
        public void AnUnlockTheServersAccountCannotPayIsRefusedAsOutOfSync()
        {
            using (PlayerRun run = TokenMenu("refused-player"))
            {
                JObject account = run.Backend.Accounts.Find("refused-player");
                // Only the details dialog is opened here, so the account can be emptied while the
                // client still shows its tokens.
                Play(() => Open<SpellDetailsDialog>() != null, SpellTree(), Entries + "/entryPrefab(Clone)[2]/button");
                // The server's account holds no tokens while the game still shows them.
                account["unlockTokens"] = 0;
                PopUpDialogContext popup = null;
                // The listener keeps the last popup context; because of ??, contexts of other
                // dialog types leave popup unchanged.
                GlobalContext.GetSignal<OpenDialogSignal>().AddListener(open => popup = open.Context as PopUpDialogContext ?? popup);
                Play(() => popup != null, "DialogController/SpellDetailsDialog(Clone)/footer/UnlockAvailableVisuals/UnlockButton");
                // Assert.Same demands the very string instance of the OutOfSync code, not merely
                // equal text.
                Assert.Same(ErrorCodes.OutOfSync.Code, popup.CodeText);
            }
        }

        [Fact]
        public void TheSpellTreesDeckShareIsLoggedByTheShareStandIn()
        {
            string shared = null;
            // Keeps the last share-prefixed log message; other messages leave shared unchanged.
            Application.LogCallback onLog = (message, stack, type) => shared = message.StartsWith("[NativeShare]") ? message : shared;
            Application.logMessageReceived += onLog;
            // The handler is removed in finally, so a failing assertion does not leave it attached
            // for later tests.
            try
            {
                using (Menu("sharing-player"))
                {
                    // The spell tree's share deck button, then the link share on the deck share
                    // widget.
                    Play(() => shared != null, SpellTree(), Tree + "shareDeckButton", Tree + "deckShareWidget/linkShareButton");
                    Assert.Contains("action=share_deck", shared);
                }
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        }

        [Fact]
        public void AChatMessageShowsInTheClanLogASpellRequestOffersNoCollectBeforeItIsFullAndATrainingShowsTheClansIntro()
        {
            // Zero points on every unlocked spell; NextArea then moves the account one area on
            // before the menu.
            using (PlayerRun run = PlayerRun.Returning("chatting-player", account => SpellPoints(account, 0)))
            {
                run.Backend.Accounts.NextArea(run.Backend.Accounts.Find("chatting-player"));
                Menu(run);
                // Tab [4], create a clan named Wizards, then send a chat message through the
                // keyboard line; the expected text ends with a newline.
                Play(() => Cells<TextClanLogCellRenderer>().Any(cell => Text(cell, "messageTxt") == "Hello clan\n"),
                    Main + "tabBar/TabButton(Clone)[4]", ClanTab + "clanCreateButton", "type DialogController/ClanModifyDialog(Clone)/clanNameInputField = Wizards",
                    "DialogController/ClanModifyDialog(Clone)/createButton", ClanTab + "sendMessageButton", "keyboard Hello clan");

                // Requests the first entry's spell, goes back twice and reopens tab [4] until a
                // spell sharing cell is active.
                Play(() => Cells<SpellSharingClanLogCellRenderer>().Any(), SpellTree(), Entries + "/entryPrefab(Clone)/button",
                    "DialogController/SpellDetailsDialog(Clone)/requestWidget/requestButton", "back", "back", Main + "tabBar/TabButton(Clone)[4]");
                // Single requires exactly one spell sharing cell.
                SpellSharingClanLogCellRenderer request = Cells<SpellSharingClanLogCellRenderer>().Single();
                // The request's collect button must not be active in the hierarchy.
                Assert.False(request.transform.Find("CollectVisuals/collectButton").gameObject.activeInHierarchy);

                // The clan training from the clan tab: its intro shows the clan's name and its other members online (none).
                string intro = "DialogController/DefaultMatchmakingDialog(Clone)/introController/ClanTrainingMatchmakingIntro(Clone)/";
                // Two backs close the spell tree before the clan tab is used again.
                Play(() => Open<SpellTreeDialog>() == null, "back", "back");
                Play(() => Frames.Shown(intro + "clanNameTxt") == "Wizards", Main + "tabBar/TabButton(Clone)[4]", ClanTab + "clanTrainingButton");
                // The expected text is the label key with its count argument in parentheses.
                Assert.Equal("label_matchmaking_clanMemberOnlineCount(0)", Frames.Shown(intro + "onlineCountTxt"));
                Play(() => Open<DefaultMatchmakingDialog>() == null, intro + "cancelButton");
            }
        }

        [Fact]
        public void TheBossFightsMatchmakingShowsTheBossHeaderAndAnEmoteIsSentFromTheMatchsEmotePanel()
        {
            using (Menu("emoting-player"))
            {
                string header = "DialogController/DefaultMatchmakingDialog(Clone)/introController/DefaultMatchmakingIntro(Clone)/headerTxt";
                // The map tab's fight button, then the boss fight button; the wait ends on the
                // boss header key.
                Play(() => Frames.Shown(header) == "label_matchmaking_header_boss",
                    Main + "tabView/content/MapTab(Clone)/fightButtonAudioComponent", Main + "tabView/content/MapTab(Clone)/areaBossWidget/bossFightButton");
                // The emote panel is looked up only once the MatchContext is installed.
                Play(() => GlobalContext.IsContextInstalled("MatchContext") && Taps.Find("GameUI(Clone)/EmotePanel/entries1/button") != null);
                // The toggle opens the panel, and its first entry must start an emote playing
                // under the local player's anchor.
                Play(() => Taps.Find("GameUI(Clone)/EmoteManager/localPlayerAnchor").GetComponentsInChildren<_SuperSpellSaga.Scripts.Features.Emotes.PlayableComponent>().Any(emote => emote.IsPlaying),
                    "GameUI(Clone)/EmotePanel/toggleButton", "GameUI(Clone)/EmotePanel/entries1/button");
            }
        }

        [Fact]
        public void AnUploadedMatchIsSharedFromTheReplayListAndItsReplayOfTwoPlayersPlaysToItsEndOrQuitsToTheMenu()
        {
            using (Menu("replaying-player"))
            {
                // A random matchmaking match (the room server's bot) played to its end: its replay
                // is uploaded and kept in the player's profile.
                MatchResultVO finished = null;
                // The listener stays registered for the whole test; finished is set back to null
                // before each later wait, so each wait sees only the next match's end.
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(result => finished = result);
                // 20000 frames give a whole match room, instead of Play's default of 3000.
                Play(() => finished != null && UnityEngine.Object.FindObjectOfType<MatchResultDialog>() != null, 20000,
                    Main + "tabView/content/MapTab(Clone)/fightButtonAudioComponent", Main + "tabView/content/MapTab(Clone)/areaBossWidget/normalFightButton");
                MatchData match = finished.ReplayData;
                // Every recorded player's result must agree with the finished match: Draw for all
                // on a draw, otherwise Victory for the winner's id and Defeat for the rest.
                Assert.All(match.Replay.GetPlayers(), player => Assert.Equal(finished.IsDraw ? EMatchResults.Draw : player.MatchPlayerId == finished.Winner.MatchPlayerId ? EMatchResults.Victory : EMatchResults.Defeat, player.Result));
                Results.ResultTaps.End(finished);
                // Back to the main menu before the replay list is opened.
                Play(() => GlobalContext.IsContextInstalled("MainMenuContext") && Open<MainDialog>() != null);

                // The profile's replays: the cell's share, then its play.
                string shared = null;
                string cell = null;
                // Keeps the last share-prefixed log message for the replay share.
                Application.LogCallback onLog = (message, stack, type) => shared = message.StartsWith("[NativeShare]") ? message : shared;
                Application.logMessageReceived += onLog;
                try
                {
                    // The achievement button opens the profile, and tab [1] lists replays; the
                    // wait ends once any cell is active.
                    Play(() => Cells<ReplayListCellRenderer>().Any(), Main + "tabView/content/MapTab(Clone)/achievementButton", "DialogController/PlayerProfileDialog(Clone)/tabBar/TabButton(Clone)[1]");
                    // The cell's path is kept because the same cell is tapped again after later
                    // matches.
                    cell = Taps.PathOf(Cells<ReplayListCellRenderer>().Single().transform);
                    // The cell shows the player's result, and no other.
                    Assert.Equal(new[] { finished.IsDraw ? "Draw" : finished.Winner.IsLocalPlayer ? "Victory" : "Defeat" }, Cells<ReplayListCellRenderer>().Single()
                        .GetComponentsInChildren<TMPro.TMP_Text>().Select(text => text.text).Where(text => text == "Victory" || text == "Defeat" || text == "Draw"));
                    // The profile's ShareWidget, inactive ones included, must be the only one; its
                    // link share logs the share.
                    Play(() => shared != null, cell + "/shareButton", Taps.PathOf(Open<PlayerProfileDialog>().GetComponentsInChildren<ShareWidget>(true).Single().transform) + "/linkShareButton");
                    Assert.Contains("action=share_replay", shared);
                    // The shared link carries the match's id.
                    Assert.Contains(match.Id, shared);
                }
                finally
                {
                    Application.logMessageReceived -= onLog;
                }
                // The replay loads its UI (the replay console) in place of the match UI and plays
                // the recorded match to its end: the played match's winner at its last tick; the
                // result dialog returns to the menu. Its opponent recorded as a two-player match
                // records it, a human player (whose handshakes the replay does not have).
                typeof(ReplayPlayerProfile).GetField("type", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(match.Replay.GetPlayers().Single(player => player.PlayerType == EPlayerTypes.Bot), EPlayerTypes.Human);
                // -1 stands for a draw, so the winner can be compared as one number after the
                // replay.
                int winner = finished.IsDraw ? -1 : finished.Winner.MatchPlayerId;
                // Cleared so that the wait below sees only the replay's finish.
                finished = null;
                // Showing the replay installs a MatchContext whose game mode is ReplayGameMode,
                // with the replay console's quit button present.
                Play(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchConfigurationModel>().GameMode is ReplayGameMode
                    && Taps.Find("ReplayUI(Clone)/ReplayConsole/quitButton") != null, cell + "/showButton");
                Play(() => finished != null && UnityEngine.Object.FindObjectOfType<MatchResultDialog>() != null, 20000);
                // The replay stops at exactly the recorded end tick.
                Assert.Equal(match.Replay.MatchEndTick, (int)GlobalContext.GetModel<IMatchStateModel>().CurrentTick);
                // The replay's winner must be the recorded match's winner, or both must be draws.
                Assert.Equal(winner, finished.IsDraw ? -1 : finished.Winner.MatchPlayerId);
                // The result widget is named Victory or Defeat after the local player's result;
                // its click area returns to the menu.
                Play(() => GlobalContext.IsContextInstalled("MainMenuContext") && Open<MainDialog>() != null, "MatchUI/DialogController/MatchResultDialog(Clone)/widgetContainer/" + (finished.Winner.IsLocalPlayer ? "Victory" : "Defeat") + "(Clone)/clickArea");

                // Its quit button returns to the menu midway; the menu's next minute and the replay
                // shown next, played to its end, log no exception (the quit replay's match observers,
                // whose hit point check runs on a timer, stop with its context).
                Play(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchStateModel>().CurrentTick > 10,
                    Main + "tabView/content/MapTab(Clone)/achievementButton", "DialogController/PlayerProfileDialog(Clone)/tabBar/TabButton(Clone)[1]", cell + "/showButton");
                // Exceptions are collected only from the midway quit onwards.
                var exceptions = new List<string>();
                Application.LogCallback onException = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
                Application.logMessageReceived += onException;
                // After the quit, the wait needs the menu's context installed and the match
                // context gone.
                Play(() => GlobalContext.IsContextInstalled("MainMenuContext") && !GlobalContext.IsContextInstalled("MatchContext"), "ReplayUI(Clone)/ReplayConsole/quitButton");
                // Waits 60 seconds of game time, within 4000 frames, so that any timer left over
                // from the quit replay has had time to fire.
                float quit = Time.time;
                Play(() => Time.time > quit + 60, 4000);
                // Cleared so that the next wait sees only the third replay's finish.
                finished = null;
                Play(() => finished != null && UnityEngine.Object.FindObjectOfType<MatchResultDialog>() != null, 20000,
                    Main + "tabView/content/MapTab(Clone)/achievementButton", "DialogController/PlayerProfileDialog(Clone)/tabBar/TabButton(Clone)[1]", cell + "/showButton");
                Application.logMessageReceived -= onException;
                // Nothing logged as an exception between the quit and the end of the next replay.
                Assert.Empty(exceptions);
            }
        }

        /// <summary>A returning player's start to the menu, the dialogs opened noted.</summary>
        private PlayerRun Menu(string playerId, Action<JObject> prepare = null)
        {
            // prepare edits the account JSON before the start.
            PlayerRun run = PlayerRun.Returning(playerId, prepare);
            Menu(run);
            return run;
        }

        /// <summary>
        /// The listener is added after ToTheMenu, so dialogs opened during the start are not
        /// recorded; opened keeps every later dialog, duplicates included.
        /// </summary>
        private void Menu(PlayerRun run)
        {
            run.ToTheMenu();
            GlobalContext.GetSignal<OpenDialogSignal>().AddListener(open => opened.Add(open.DialogType.Name));
        }

        private static string SpellTree()
        {
            // Two lines in one string: the hero tab, then the hero's spell tree button; because
            // Play joins lines with newlines, they arrive as two separate taps.
            return Main + "tabBar/TabButton(Clone)[1]\n" + Main + "tabView/content/HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)/spellTreeButton";
        }

        /// <summary>The active hero's unlocked spells each hold the points.</summary>
        private static void SpellPoints(JObject account, int points)
        {
            // Only spells with level above 0 get the points; locked spells keep theirs.
            foreach (JObject spell in ActiveHero(account)["spellTree"]["spellSlotList"].Where(spell => (int)spell["level"] > 0))
            {
                spell["spellPoints"] = points;
            }
        }

        private static JObject ActiveHero(JObject account)
        {
            return (JObject)account["heroList"].First(hero => (bool)hero["active"]);
        }

        private static List<string> Deck()
        {
            List<ISpellCard> cards = new List<ISpellCard>();
            GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero.SpellTree.GetCardDeck().GetCards(cards);
            // Definition names of the active hero's card deck, read from the client's model.
            return cards.Select(card => card.SpellDefinition.name).ToList();
        }

        /// <summary>The lines, as standard input gives them to the player, run until the condition holds.</summary>
        private void Play(Func<bool> until, params string[] lines)
        {
            // 3000 frames is the default budget.
            Play(until, 3000, lines);
        }

        private void Play(Func<bool> until, int frames, params string[] lines)
        {
            // All lines go into one reader, which Taps hands out over the frames.
            Taps taps = new Taps(new StringReader(string.Join("\n", lines)));
            // The condition is checked before each frame, so a condition that already holds runs
            // no frame and delivers no line.
            for (int frame = 0; frame < frames && !until(); frame++)
            {
                Engine.Frame();
                taps.Deliver();
                // The backend stand-in answers on its own thread.
                System.Threading.Thread.Sleep(2);
            }
            // Checked once more after the loop, because the last frame may have met the condition
            // or the budget may have run out.
            Assert.True(until(), "Not reached by: " + string.Join(" | ", lines) + " (opened: " + string.Join(", ", opened) + ")");
        }

        private static IEnumerable<T> Cells<T>() where T : Component
        {
            // Returns only cells whose object is active in the hierarchy.
            return UnityEngine.Object.FindObjectsOfType<T>().Where(cell => cell.gameObject.activeInHierarchy);
        }

        private static string Text(Component cell, string child)
        {
            // Reads the TextMeshPro text of the named direct or path child of the cell.
            return cell.transform.Find(child).GetComponent<TMPro.TMP_Text>().text;
        }

        private static T Open<T>() where T : ADialog
        {
            // Searches inactive objects too and returns the first dialog whose IsOpen is set, or
            // null when there is none.
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }
    }
}
