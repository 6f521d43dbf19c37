/*
 * Starts the game for a returning player through PlayerRun and checks menu parts by finding them
 * in the scene. The helpers at the end read what the game keeps private. Reward widgets are found
 * by the definition name of their map slot, and both their animator state and a banner's Visible
 * flag are read through the private animator field by reflection. Each fact disposes its run with
 * using, and the collection attribute keeps facts that share GlobalContext from running at once.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement;
using TabBanderole = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets.TabBanderole;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Menu
{
    /// <summary>
    /// Menu parts that the game's code finds in its prefabs and scenes: the map slots' reward
    /// widgets, the top bar's banner, the loading screen's context.
    /// </summary>
    [Collection("GlobalContext")]
    public class MenuPartsTests
    {
        /// <summary>
        /// Scene path of the top bar's banner controller; banner names and text paths are appended
        /// to it.
        /// </summary>
        private const string Banner = "DialogController/TopHud/BanderoleController/";

        [Fact]
        public void TheMapShowsTheRewardWidgetOfEachSlotsReward()
        {
            // The first area's third slot holds its instant reward (Reward_MapFind); the second, here,
            // a season's reward as the backend generates it.
            using (PlayerRun run = PlayerRun.Returning("slot-rewards", account => ((JArray)account["mapSlotList"])
                .First(slot => (int)slot["mapSlotDefinitionId"] == 102)["mapReward"] = new JObject { ["id"] = "season-reward", ["rewardDefinitionId"] = 12,
                    ["areaDefinitionId"] = 1, ["seasonId"] = "season-1", ["timeLeft"] = 0, ["heroSlotList"] = new JArray(), ["assignedHeroes"] = new JArray() }))
            {
                run.ToTheMenu();
                // Reward returns null until the map has built the slot widgets, so the fact waits
                // for both before checking them.
                Frames.RunUntil(() => Reward("MapSlot_1_3") != null && Reward("MapSlot_1_2") != null, "The map showed no reward widgets.");

                Assert.IsType<InstantSlotRewardWidget>(Reward("MapSlot_1_3"));
                // The instant reward's animator is in its Collectable state and the season
                // reward's in Idle, compared as state name hashes.
                Assert.Equal(Animator.StringToHash("Collectable"), State(Reward("MapSlot_1_3")));
                Assert.IsType<SeasonEndSlotRewardWidget>(Reward("MapSlot_1_2"));
                Assert.Equal(Animator.StringToHash("Idle"), State(Reward("MapSlot_1_2")));
            }
        }

        [Fact]
        public void TheMapTabShowsItsAreasBannerWhichATitledDialogReplacesAndTheOptionsHide()
        {
            using (PlayerRun run = PlayerRun.Returning("banner"))
            {
                run.ToTheMenu();
                Frames.RunUntil(() => Visible("areaBanderole") && Frames.Shown(Banner + "areaBanderole/areaNameTxt") == "AREA_1", "The map tab showed no area banner.");
                Assert.Equal("map_area_number(1)", Frames.Shown(Banner + "areaBanderole/areaNumberTxt"));

                // The skin dialog's title, then the heroes tab's once it closes.
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[1]");
                // While the skin dialog is open, its title banner shows and the area banner is
                // hidden.
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/HeroSelectionTab(Clone)/heroList/listLayouter/heroCellPrefab(Clone)/skinButton");
                Frames.RunUntil(() => Visible("simpleBanderole") && Frames.Shown(Banner + "simpleBanderole/txt") == "label_banderole_skinDialog", "The skin dialog showed no title banner.");
                Assert.False(Visible("areaBanderole"));
                // Play runs with the "back" argument until the title is the hero selection's
                // again.
                Frames.Play(() => Frames.Shown(Banner + "simpleBanderole/txt") == "label_banderole_heroSelection", "back");

                // The options show none; closed, the map's comes back.
                Frames.Tap("DialogController/MainDialog(Clone)/tabBar/TabButton(Clone)[2]");
                // Here the tab button at index 2 leads to the map tab, whose settings button opens
                // the options.
                Frames.Tap("DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/settingsButton");
                Frames.RunUntil(() => !Visible("areaBanderole") && !Visible("simpleBanderole"), "The options did not hide the banner.");
                // "back" again, until the map's area banner shows once more.
                Frames.Play(() => Visible("areaBanderole"), "back");
            }
        }

        [Fact]
        public void AReloadPassesThroughTheLoadingState()
        {
            using (PlayerRun run = PlayerRun.Returning("reloading"))
            {
                run.ToTheMenu();
                // Once the menu's scene transition has ended: a scene load is not taken during one.
                Frames.RunUntil(() => State() == EGameStates.MainMenu && !GlobalContext.GetModel<ISceneModel>().IsLoadingScene, "The menu did not settle.");

                // Filled each frame with the game state, but only when it differs from the last
                // one recorded, so the list holds the sequence of distinct states.
                List<EGameStates> states = new List<EGameStates>();
                GlobalContext.GetSignal<ReloadGameSignal>().Dispatch();
                Frames.Play(() =>
                {
                    if (states.Count == 0 || states[states.Count - 1] != State())
                    {
                        states.Add(State());
                    }
                    // Stops once a second state has been seen and the game is back in MainMenu
                    // with an open MainDialog; a reload through Loading gives MainMenu, Loading,
                    // MainMenu.
                    return states.Count > 1 && State() == EGameStates.MainMenu && Frames.Open<MainDialog>() != null;
                }, 3000, PlayerRun.Confirm);
                Assert.Equal(new[] { EGameStates.MainMenu, EGameStates.Loading, EGameStates.MainMenu }, states);
            }
        }

        private static EGameStates State()
        {
            return GlobalContext.GetModel<IGameState>().State;
        }

        private static SlotRewardWidget Reward(string slot)
        {
            // Slots without a definition are skipped. The first slot with that name that has a
            // SlotRewardWidget among its children wins, and null means no widget has been built
            // yet.
            return Object.FindObjectsOfType<MapSlotWidget>().Where(widget => widget.SlotDefinition != null && widget.SlotDefinition.name == slot)
                .Select(widget => widget.GetComponentInChildren<SlotRewardWidget>()).FirstOrDefault(reward => reward != null);
        }

        private static int State(SlotRewardWidget reward)
        {
            // Reads the widget's private animator field by reflection and returns the short name
            // hash of the current state on layer 0; the facts compare it with
            // Animator.StringToHash of a state name.
            Animator animator = (Animator)reward.GetType().GetField("animator", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(reward);
            return animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        }

        private static bool Visible(string banner)
        {
            // A banner missing from the scene, or one without a TabBanderole, counts as not
            // visible; otherwise its animator's Visible bool decides.
            TabBanderole banderole = Taps.Find(Banner + banner)?.GetComponent<TabBanderole>();
            return banderole != null && ((Animator)typeof(TabBanderole).GetField("animator", System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.NonPublic).GetValue(banderole)).GetBool("Visible");
        }
    }
}
