/*
 * Drives the tutorial frame by frame and checks its results. Each test starts a player run and
 * records the signals it cares about with listeners. It then steps the engine in RunFrames with a
 * per-frame callback that taps dialogue lines (TapDialogue) and swipes the grid paths the tutorial
 * shows (Swipe). Both helpers keep static counters between calls, so they rely on being called
 * once per frame from the same loop. Taps.MoveFinger is checked first, and the other inputs are
 * tried only when it returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Tutorial
{
    /// <summary>
    /// The tutorial from the player's start: its dialogues tapped on, its grid paths swiped as shown.
    /// </summary>
    [Collection("GlobalContext")]
    public class TutorialFlowTests
    {
        /// <summary>
        /// Prefix of the map tab in the dialog hierarchy; child names are appended to it to build
        /// tap paths.
        /// </summary>
        private const string MapTab = "DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/";

        [Fact]
        public void ANewPlayerWinsTheFirstLevelByItsDialoguesAndShownPaths()
        {
            using (PlayerRun run = PlayerRun.Start())
            {
                Queue<List<GridCoordinates>> paths = new Queue<List<GridCoordinates>>();
                MatchResultVO finished = null;
                TutorialLevelDefinition level = null;
                // The listeners keep the match result and the finished tutorial level, and queue
                // every shown path; ToList takes the path's coordinates at the moment the signal
                // fires.
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(result => finished = result);
                GlobalContext.GetSignal<FinishTutorialMatchSignal>().AddListener(finishedLevel => level = finishedLevel);
                GlobalContext.GetSignal<ShowGridPathSignal>().AddListener(path => paths.Enqueue(path.Coordinates.ToList()));
                run.AcceptAgreement();

                // The opening dialogue comes first; each tap shows its next line.
                List<string> lines = new List<string>();
                int swiped = 0;
                RunFrames(() =>
                {
                    // Short-circuit order: a path is tried only when no finger move is under way,
                    // no dialogue is shown and a path is queued. The path leaves the queue only
                    // when Swipe returns true, so a path whose cards are not yet settled is tried
                    // again on the next frame.
                    if (!Taps.MoveFinger() && !TapDialogue(lines) && paths.Count > 0 && Swipe(paths.Peek()))
                    {
                        paths.Dequeue();
                        swiped++;
                    }
                    // The loop ends once MatchFinishedSignal has delivered a result.
                    return finished != null;
                }, 20000, "The first level did not finish.");

                Assert.Equal(new[] { "tutorial_lvl1_opening_1", "tutorial_lvl1_opening_2", "tutorial_lvl1_final_1" }, lines);
                // Each dequeued path counts once, so at least five separate swipes were needed.
                Assert.True(swiped >= 5);
                Assert.True(finished.Winner.IsLocalPlayer);
                Assert.Equal(0, (int)level.LevelIndex);
                // The stored level index goes from 0 to 1 after the first level; the -1 default
                // makes a missing key fail the check.
                Assert.Equal(1, ObscuredPrefs.GetInt("tutorial_level_index", -1));
            }
        }

        [Fact]
        public void TheMenuTutorialWelcomesThePlayerAndEndsWhenTheFightIsStarted()
        {
            // Past the tutorial match (progress 0): the menu tutorials begin.
            using (PlayerRun run = PlayerRun.Returning("menu-tutorial-player", account => account["tutorialProgress"] = 0))
            {
                run.ToTheMenu();
                List<string> lines = new List<string>();
                // TapDialogue also returns true while a line is still waiting, so the loop stops
                // only once two keys have been collected.
                RunFrames(() => TapDialogue(lines) && lines.Count == 2, 3000, "No welcome dialogue.");
                Assert.Equal(new[] { "tutorial_menu_welcome_1", "tutorial_menu_welcome_2" }, lines);

                // The hint to start a fight; the map's fight button, then the normal fight.
                RunFrames(() => UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>() != null, 600, "No fight hint.");
                Frames.Tap(MapTab + "fightButtonAudioComponent");
                Frames.Tap(MapTab + "areaBossWidget/normalFightButton");
                Frames.RunUntil(() => UnityEngine.Object.FindObjectOfType<DefaultMatchmakingDialog>() != null);
                // The backend account's tutorialProgress must move from 0 to 1, and after that the
                // hint panel must be gone.
                Frames.RunUntil(() => (int)run.Backend.Accounts.Find("menu-tutorial-player")["tutorialProgress"] == 1, "No menu tutorial progress.");
                Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>());
                // The match it started (the room server's bot) lets Photon go when the run ends.
                RunFrames(() => GlobalContext.IsContextInstalled("MatchContext"), 3000, "No match from the fight.");
            }
        }

        [Fact]
        public void TheFourthLevelsLevelUpHintShowsWhileNoWaveComes()
        {
            using (PlayerRun run = PlayerRun.Start())
            {
                // A device that won the first three levels: its tutorial game mode, read again, takes the fourth.
                ObscuredPrefs.SetInt("tutorial_level_index", 3);
                TutorialGameModeDefinition tutorial = GameData.Asset<TutorialGameModeDefinition>("GameMode_Tutorial");
                // OnEnable is non-public and is invoked through reflection so the game mode reads
                // the level index set just above.
                typeof(TutorialGameModeDefinition).GetMethod("OnEnable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tutorial, null);
                run.AcceptAgreement();
                RunFrames(() => GlobalContext.IsContextInstalled("MatchContext"), 3000, "No tutorial match.");
                SuperSpellPlayer user = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
                int waves = 0, frame = 0;
                // Counts every wave spawned, for either player.
                GlobalContext.GetSignal<SpawnNextWaveForPlayerSignal>().AddListener(player => waves++);

                // Its dialogue and category hints tapped on, then a cast: the level-up and its hint.
                RunFrames(() =>
                {
                    if (!Taps.MoveFinger() && !TapDialogue(new List<string>()) && user.Level < 2)
                    {
                        TutorialUIPanelScript hint = UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>();
                        // The frame counter only advances while a hint exists; on every 30th such
                        // frame (30, 60, ...) the hint's click area is tapped.
                        if (hint != null && ++frame % 30 == 0)
                        {
                            Taps.Tap(hint.transform.Find("clickArea").gameObject);
                        }
                        MatchFlow.MatchFlowTests.CastChain();
                    }
                    // The loop ends when the user has reached level 2 and a hint panel is on
                    // screen at the same time.
                    return user.Level >= 2 && UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>() != null;
                }, 20000, "No level-up hint.");

                // While the hint is on screen no wave comes.
                waves = 0;
                // Waves were reset to 0 just before this; it runs 1200 frames, and none may spawn
                // a wave while the hint stays.
                for (int i = 0; i < 1200; i++)
                {
                    Engine.Frame();
                }
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<TutorialUIPanelScript>());
                Assert.Equal(0, waves);
            }
        }

        /// <summary>
        /// The shown dialogue line, once it has been on screen for half a second: its key is taken
        /// and its click area tapped.
        /// </summary>
        internal static bool TapDialogue(List<string> lines)
        {
            DialogueTutorialPanelScript panel = UnityEngine.Object.FindObjectOfType<DialogueTutorialPanelScript>();
            if (panel == null)
            {
                // Resetting here makes every new panel wait the full 30 frames.
                shownFrames = 0;
                return false;
            }
            // Both fields are private, so reflection reads the LocalizedText behind the panel's
            // text component and then its key.
            object text = typeof(LocalizedTextComponent).GetField("localizedText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel.DialogTxt);
            string key = (string)typeof(LocalizedText).GetField("key", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(text);
            // Counts the frames the panel has been present. It returns true while waiting so the
            // caller skips swiping, and on the 30th frame it records the key and taps.
            if (++shownFrames < 30)
            {
                return true;
            }
            shownFrames = 0;
            lines.Add(key);
            Taps.Tap(panel.transform.Find("clickArea").gameObject);
            return true;
        }

        /// <summary>
        /// These fields are static, so they are shared across calls and tests; each one is reset
        /// when its method acts or gives up.
        /// </summary>
        private static int shownFrames;
        private static int stillFrames;
        private static Vector3 lastPlace;

        /// <summary>The shown path swiped over the user's cards, once they are all there and still.</summary>
        internal static bool Swipe(List<GridCoordinates> path)
        {
            SuperSpellPlayer user = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            IGridModel model = GlobalContext.GetModel<IGridModel>();
            // Each path cell is mapped to its grid entry and then to that entry's visualizer
            // GameObject; the result is null where either one is missing.
            List<GameObject> cards = path.Select(cell => model.GetGrid(user).GetEntry(cell))
                .Select(entry => entry == null ? null : model.GridProjector.GetGrid(user).GetEntryVisualizer(entry)?.gameObject).ToList();
            // The sum of the card positions, skipping nulls, is used as a fingerprint of where the
            // cards are.
            Vector3 place = cards.Aggregate(Vector3.zero, (sum, card) => card == null ? sum : sum + card.transform.position);
            // The cards count as still only when all of them exist and the sum equals the one from
            // the previous call; any movement resets the count to 0.
            bool still = cards.All(card => card != null) && place == lastPlace;
            lastPlace = place;
            stillFrames = still ? stillFrames + 1 : 0;
            // Thirty consecutive still calls are needed before the touch. For example, a card that
            // shifts on call 12 restarts the wait.
            if (stillFrames < 30)
            {
                return false;
            }
            stillFrames = 0;
            Taps.Touch(cards);
            return true;
        }

        /// <summary>
        /// Runs up to maxFrames engine frames and checks done before each one. It sleeps 1 ms after
        /// every 20th frame (i = 19, 39, ...).
        /// </summary>
        private static void RunFrames(Func<bool> done, int maxFrames, string failure)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Engine.Frame();
                if (i % 20 == 19)
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
            // done is called once more here, so any side effects of the callback, such as taps,
            // run one extra time.
            Assert.True(done(), failure);
        }
    }
}
