using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.Cheats;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Tutorial
{
    /// <summary>
    /// The asynchronous menu tutorials (Data/Tutorial/MenuAsync.json), each from the menu once its
    /// trigger holds: its dialogue and hints shown and tapped, then its id stored as done on the
    /// backend. The player has the ordered menu tutorials behind it (progress 100: past any ordered
    /// list, below the value that closes the tutorials, as a returning player's int.MaxValue does)
    /// and the other asynchronous ones done, so only the one under test can start.
    /// </summary>
    [Collection("GlobalContext")]
    public class MenuTutorialAsyncTests
    {
        private const string Player = "async-tutorial-player";
        private const string D = "DialogController/";
        private const string Tabs = D + "MainDialog(Clone)/tabView/content/";
        private const string Cheats = D + "CheatDialog(Clone)/container/";
        private static readonly int[] AllIds = Enumerable.Range(101, 15).Concat(new[] { 9, 10 }).ToArray();

        [Fact]
        public void TheFirstMenuShowsTheRenameHintsOverTheOptionsThenTheNoMultiplierDialogue()
        {
            // A new account holds a renaming token, and its victory point multiplier is 1.
            using (PlayerRun run = Menu(105, 115))
            {
                Assert.Equal("tutorial_rename_dialogue_1", Step());
                Assert.Equal("tutorial_rename_hint1_title / tutorial_rename_hint1_text", Step());
                Assert.Equal("tutorial_rename_hint2_title / tutorial_rename_hint2_text", Step());
                Assert.NotNull(Open<GameOptionsDialog>());
                Done(run, 105);
                Assert.Equal("tutorial_novpmultiplier_dialogue_1", Step());
                Done(run, 115);
            }
        }

        [Fact]
        public void TheFirstDefeatIsToldOnceTheLossIsCounted()
        {
            using (PlayerRun run = Menu(101))
            {
                Cheat("Btn_Cat_Progression", "Btn_Cheat_Lose Match");
                Assert.Equal("tutorial_firstdefeat_dialogue_1", Step());
                // The hint at the fight button ends once the options (a fight's start, as the code
                // counts it) or the matchmaking are in front.
                Assert.Equal("- / -", Step(false));
                Back();
                Done(run, 101);
                Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>());
            }
        }

        [Fact]
        public void AnUnlockedHeroIsAnnouncedThenSelectedByTheGuidance()
        {
            using (PlayerRun run = Menu(102, 103))
            {
                Cheat("Btn_Cat_Heroes", "Btn_Cheat_Unlock all heroes");
                Assert.Equal("tutorial_herounlocked_dialogue_1", Step());
                Done(run, 102);
                Assert.Equal("tutorial_heroguidance_dialogue_1", Step());
                Assert.Equal("- / -", Step());
                Assert.Equal("tutorial_herounlocked_hint2_title / tutorial_herounlocked_hint2_text", Step(false));
                Back();
                Play(() => UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>() == null, Tabs + "HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)[1]/selectButton");
                Assert.Equal("Hero_WaterMage", GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero.Definition.name);
                Assert.Equal("tutorial_heroguidance_closing_dialogue_1", Step());
                Done(run, 103);
            }
        }

        [Fact]
        public void TheFirstRankUpBringsItsDialogue()
        {
            using (PlayerRun run = Menu(104))
            {
                Cheat("Btn_Cat_Heroes", "Btn_Cat_Active Hero", "Btn_Cheat_Rank Up");
                Assert.Equal(1, GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero.Rank);
                Assert.Equal("tutorial_rankup_dialogue_1", Step());
                Done(run, 104);
            }
        }

        [Fact]
        public void TheSecondAreaShowsTheWorldMapAndTheClansThenItsSecondStageItsDialogue()
        {
            using (PlayerRun run = Menu(112, 113, 107))
            {
                Cheat("Btn_Cat_Progression", "Btn_Cheat_Next area");
                Assert.Equal("tutorial_worldmap_dialogue_1", Step());
                Assert.Equal("tutorial_area2_hint1_title / tutorial_area2_hint1_text", Step(false));
                Back();
                Play(() => UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>() == null, Tabs + "MapTab(Clone)/worldMapButton");
                Done(run, 112);
                // The clans' hint follows at once, over the world map.
                Assert.Equal("tutorial_clanhint_dialogue_1", Step());
                Assert.Equal("- / -", Step());
                Assert.Equal("tutorial_clanhint_hint1_title / tutorial_clanhint_hint1_text", Step());
                Assert.True(GetMainDialog().IsTabOpened(EMainDialogTabs.Clan));
                Done(run, 113);
                Play(() => Open<WorldMapDialog>() == null && GetMainDialog().IsTabOpened(EMainDialogTabs.Map), "back", D + "MainDialog(Clone)/tabBar/TabButton(Clone)[2]");
                Cheat("Btn_Cat_Progression", "Btn_Cheat_Next stage");
                Assert.Equal("tutorial_stage_dialogue_1", Step());
                Done(run, 107);
            }
        }

        [Fact]
        public void TheThirdAreaShowsTheUnlockTokensItsStageRangeDialogueThenTheTokensInTheSpellTreeAndTheIdleReward()
        {
            using (PlayerRun run = Menu(new[] { 109, 108, 110, 111, 106 }, account => account["currentIdleRewardStacks"] = 2))
            {
                Cheat("Btn_Cat_Progression", "Btn_Cheat_Next area", "Btn_Cheat_Next area");
                Assert.Equal("tutorial_unlocktoken1_dialogue_1", Step());
                Assert.Equal("tutorial_unlocktoken1_hint1_title / tutorial_unlocktoken1_hint1_text", Step());
                Done(run, 109);
                Assert.Equal("tutorial_stagerange_dialogue_1", Step());
                Done(run, 108);
                Back();
                // Unlock tokens to spend on a locked spell of the hero's spell tree.
                Cheat(() => GlobalContext.GetModel<IGameState>().User.UnlockTokens.Amount > 0, "Btn_Cat_Economy", "Btn_Cat_Currencies", "Btn_Cheat_Unlock Tokens");
                Back();
                Play(() => Open<SpellTreeDialog>() != null, D + "MainDialog(Clone)/tabBar/TabButton(Clone)[1]", Tabs + "HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)/spellTreeButton");
                Assert.Equal("tutorial_unlocktoken2_hint1_title / tutorial_unlocktoken2_hint1_text", Step());
                Assert.Equal("tutorial_unlocktoken2_hint2_title / tutorial_unlocktoken2_hint2_text", Step());
                Done(run, 110);
                // Then the idle reward, ready since the start, for more tokens.
                Assert.Equal("tutorial_unlocktoken3_dialogue_1", Step());
                Done(run, 111);
            }
        }

        [Fact]
        public void TheWinCountRewardsSpellPointSummaryInTheThirdAreaPointsAtTheSpellsToConvert()
        {
            // In the third area, where unlock tokens open, the summary lets its spells be converted.
            using (PlayerRun run = Menu(new[] { 106 }, account =>
            {
                account["areaDefinitionId"] = 3;
                account["stageDefinitionId"] = 31;
            }))
            {
                const string Widgets = D + "RewardsDialog(Clone)/rewardWidgetContainer/";
                Cheat(() => (int)run.Backend.Accounts.Find(Player)["winCountRewardVictoryCount"] > 0, "Btn_Cat_Economy", "Btn_Cat_Rewards", "Btn_Cheat_Finish win count");
                Play(() => Open<CheatDialog>() == null && Open<MainDialog>() != null && Open<MainDialog>().IsForeground,
                    D + "CheatDialog(Clone)/categoryButton", D + "CheatDialog(Clone)/categoryButton", Cheats + "Btn_Cheat_Reload game");
                Play(() => Open<RewardsDialog>() != null, Tabs + "MapTab(Clone)/winCountWidget/collectButton");
                Play(() => Open<RewardsDialog>().PresentationState == ERewardPresentationStates.SpellConversionSelection,
                    Widgets + "CurrenciesRewardWidget(Clone)/clickArea", Widgets + "SkinDiscoveredRewardWidget(Clone)/clickArea",
                    Widgets + "SpellPointsRewardWidget(Clone)", Widgets + "SpellPointsRewardWidget(Clone)", Widgets + "SpellPointsRewardWidget(Clone)", Widgets + "SpellPointsRewardWidget(Clone)",
                    Widgets + "SpellPointRewardSummaryWidget(Clone)");
                Assert.Equal("tutorial_spellconversion_dialogue_1", Step());
                Assert.Equal("tutorial_unlocktoken4_hint1_title / tutorial_unlocktoken4_hint1_text", Step());
                Done(run, 106);
                // The cells it points at: one selected and converted into unlock tokens.
                JObject account = run.Backend.Accounts.Find(Player);
                Func<int> points = () => account["heroList"].SelectMany(hero => hero["spellTree"]["spellSlotList"]).Sum(spell => (int)spell["spellPoints"]);
                int before = points();
                Play(() => points() < before,
                    Widgets + "SpellPointRewardSummaryWidget(Clone)/scroller/m_Content/SpellPointRewardSummaryCell(Clone)/selectButton", Widgets + "SpellPointRewardSummaryWidget(Clone)/convertButton");
            }
        }

        [Fact]
        public void TheFreeSpellbookHintStaysUntilTheIdleRewardIsCollected()
        {
            // The idle reward is ready (the account's two stacks full: no cooldown, else it is
            // skipped), the hero levelled by the cheat.
            using (PlayerRun run = Menu(new[] { 114 }, account => account["currentIdleRewardStacks"] = 2))
            {
                Cheat("Btn_Cat_Heroes", "Btn_Cat_Active Hero", "Btn_Cheat_Level Up");
                Assert.Equal("tutorial_freespellbook_dialogue_1", Step());
                Assert.Equal("- / -", Step());
                Back();
                Assert.True(GetMainDialog().IsTabOpened(EMainDialogTabs.Shop));
                Assert.Equal("tutorial_freespellbook_hint1_title / tutorial_freespellbook_hint1_text", Step(false));
                for (int stack = 0; stack < 2; stack++)
                {
                    Play(() => Open<RewardsDialog>() != null, Tabs + "ShopTab(Clone)/categories2/availableUIPacks0/Button");
                    Play(() => Open<RewardsDialog>() == null, D + "RewardsDialog(Clone)/rewardWidgetContainer/CurrenciesRewardWidget(Clone)/clickArea");
                }
                Done(run, 114);
            }
        }

        [Fact]
        public void TheFreeSpellbookIsSkippedWhileTheIdleRewardCoolsDown()
        {
            // A new account's idle reward cools down: the tutorial is marked done, never shown.
            using (PlayerRun run = Menu(114))
            {
                Done(run, 114);
                Assert.Null(UnityEngine.Object.FindObjectOfType<DialogueTutorialPanelScript>());
            }
        }

        private static PlayerRun Menu(params int[] ids)
        {
            return Menu(ids, null);
        }

        /// <summary>
        /// A developer account whose other asynchronous tutorials are done, in the menu.
        /// </summary>
        private static PlayerRun Menu(int[] ids, Action<JObject> prepare)
        {
            PlayerRun run = PlayerRun.Returning(Player, account =>
            {
                account["accountLevel"] = "DEVELOPER";
                account["tutorialProgress"] = 100;
                account["asynchronousTutorialProgress"] = new JArray(AllIds.Except(ids));
                prepare?.Invoke(account);
            });
            run.ToTheMenu();
            return run;
        }

        /// <summary>
        /// A cheat: the options, the cheats, its categories and itself, until the tutorial it brings
        /// shows (over the cheats, as the back key would step its dialogue).
        /// </summary>
        private static void Cheat(params string[] buttons)
        {
            Cheat(() => UnityEngine.Object.FindObjectOfType<DialogueTutorialPanelScript>() != null || UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>() != null, buttons);
        }

        private static void Cheat(Func<bool> until, params string[] buttons)
        {
            Play(until,
                new[] { Tabs + "MapTab(Clone)/settingsButton", D + "GameOptionsDialog(Clone)/cheatButton", D + "PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button" }
                .Concat(buttons.Select(button => Cheats + button)).ToArray());
        }

        /// <summary>The back key until the cheats and the options are closed.</summary>
        private static void Back()
        {
            Play(() => Open<CheatDialog>() == null && Open<GameOptionsDialog>() == null, "back", "back");
        }

        private static MainDialog GetMainDialog()
        {
            return UnityEngine.Object.FindObjectOfType<MainDialog>();
        }

        /// <summary>The player's lines handed on after each frame until the condition holds.</summary>
        private static void Play(Func<bool> until, params string[] lines)
        {
            Taps taps = new Taps(new StringReader(string.Join("\n", lines)));
            for (int frame = 0; frame < 3000 && !until(); frame++)
            {
                Engine.Frame();
                taps.Deliver();
                // The backend stand-in answers on its own thread.
                System.Threading.Thread.Sleep(2);
            }
            Assert.True(until(), "Not reached by: " + string.Join(" | ", lines));
        }

        /// <summary>
        /// The next tutorial dialogue line or hint, once it has shown for half a second: its keys, and
        /// its tap (a hint that waits for something else is not tapped).
        /// </summary>
        private static string Step(bool tap = true)
        {
            Component panel = null;
            int shown = 0;
            Frames.RunUntil(() =>
            {
                Component now = (Component)UnityEngine.Object.FindObjectOfType<DialogueTutorialPanelScript>() ?? UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>();
                shown = now != null && now == panel && Keys(now) != null ? shown + 1 : 0;
                panel = now;
                return shown > 30;
            }, "No tutorial step was shown.");
            string keys = Keys(panel);
            if (tap)
            {
                // Tapped again each half second while it stays: a hint takes taps after its input delay.
                int frames = 0;
                Frames.RunUntil(() =>
                {
                    if (panel != null && Keys(panel) == keys && frames++ % 30 == 0)
                    {
                        Taps.Tap(panel.transform.Find("clickArea").gameObject);
                    }
                    return panel == null || Keys(panel) != keys;
                });
            }
            return keys;
        }

        /// <summary>A dialogue's line key, or a hint's title and text keys ("-" where hidden); null before its text.</summary>
        private static string Keys(Component panel)
        {
            if (panel is DialogueTutorialPanelScript dialogue)
            {
                return Key(dialogue.DialogTxt);
            }
            string title = Field<RectTransform>(panel, "titlePanel").gameObject.activeSelf ? Key(Field<LocalizedTextComponent>(panel, "headlineText")) : "-";
            string text = Field<RectTransform>(panel, "infoPanel").gameObject.activeSelf ? Key(Field<LocalizedTextComponent>(panel, "textText")) : "-";
            // A shown part with no text yet: the hint's text comes after its delay.
            return title == null || text == null ? null : title + " / " + text;
        }

        private static string Key(LocalizedTextComponent text)
        {
            LocalizedText given = Field<LocalizedText>(text, "localizedText");
            return given == null ? null : Field<string>(given, "key");
        }

        private static T Field<T>(object owner, string name) where T : class
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner) as T;
        }

        private static T Open<T>() where T : ADialog
        {
            return UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault(dialog => dialog.IsOpen);
        }

        /// <summary>The tutorial's id reaches the backend as done.</summary>
        private static void Done(PlayerRun run, int id)
        {
            Frames.RunUntil(() => ((JArray)run.Backend.Accounts.Find(Player)["asynchronousTutorialProgress"]).Any(done => (int)done == id), "Tutorial " + id + " was not marked done.");
        }
    }
}
