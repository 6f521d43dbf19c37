/*
 * Drives the player through scripted tap paths on a returning account and checks what it prints or
 * what the scene holds afterwards: a tap whose handler throws, the top bar's amounts, a cheat
 * reward, a locked slot's toast, the support button and two spell chains swiped one after the
 * other. Most tests go through Play, which captures console output, advances the engine one frame
 * at a time and hands on the next scripted taps after each frame until a text is printed or a
 * condition holds. The swipe test runs frames itself, finds two chains through Chains and
 * TwoChains, and times the touches with an EasyTouch listener. Being in the GlobalContext
 * collection, the class runs serially with the other tests that share that global state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using GameUtilities.Communication.Registries.impl;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Screen
{
    /// <summary>
    /// What the player shows of a tap that throws, of the top bar, of swipes, of map taps and of
    /// support, through the player's own taps and what it prints.
    /// </summary>
    [Collection("GlobalContext")]
    public class PlayerScreenTests
    {
        /// <summary>
        /// Tap paths are scene hierarchy paths, and every dialog path below starts under the dialog
        /// controller.
        /// </summary>
        private const string D = "DialogController/";
        private const string MapTab = D + "MainDialog(Clone)/tabView/content/MapTab(Clone)/";
        /// <summary>
        /// This tap sequence opens the cheat dialog: confirm, the map tab's settings button, the
        /// options dialog's cheat button, then the popup's button. Every test that uses it first
        /// sets the account's accountLevel to DEVELOPER.
        /// </summary>
        private static readonly string[] Cheats = { PlayerRun.Confirm, MapTab + "settingsButton", D + "GameOptionsDialog(Clone)/cheatButton", D + "PopupDialog(Clone)/buttonContainer/buttonPrefab(Clone)/button" };

        [Fact]
        public void ATapWhoseHandlerThrowsIsLoggedAndTheNextTapWorks()
        {
            using (PlayerRun.Returning("throwing", account => account["accountLevel"] = "DEVELOPER"))
            {
                const string Setup = D + "MatchSetupDialog(Clone)/";
                // No until text is given, so the run ends only when the match context is
                // installed. The first bot game tap follows an elo field typed with nothing after
                // the equals sign, and the second follows the value 1000.
                string printed = Play(() => GlobalContext.IsContextInstalled("MatchContext"), Cheats.Concat(new[] { D + "CheatDialog(Clone)/container/Btn_Cheat_Cheat a fight",
                    "type " + Setup + "eloInputField =", Setup + "BotGameButton", "type " + Setup + "eloInputField = 1000", Setup + "BotGameButton" }).ToArray());

                // The first attempt must show up as a logged FormatException rather than stopping
                // the run, and the later tap must still reach a bot match at elo 1000.
                Assert.Contains("[Exception] System.FormatException", printed);
                Assert.Contains("[BotMatchParticipant]: Bot Level 1, Elo: 1000,", printed);
            }
        }

        [Fact]
        public void TheTopBarIsPrintedWhenItsAmountsChange()
        {
            using (PlayerRun.Returning("top-bar"))
            {
                // The first string binds to the until parameter, because C# prefers the overload
                // with more declared parameters. The run therefore goes on until the soft currency
                // reads 110, after the map slot tap, and the assertion then looks for the earlier
                // full line that reads 100.
                string printed = Play(() => false, "Top bar: CURRENCY_SOFT 110", PlayerRun.Confirm, D + "MainDialog(Clone)/tabBar/TabButton(Clone)[2]", "[WorldContainer]/World(Clone)/maps0/MapSlot_1_3");

                // Carriage returns are stripped so the expected newline matches whatever line
                // ending the console wrote.
                Assert.Contains("Top bar: CURRENCY_SOFT 100, CURRENCY_HARD 20, CURRENCY_CREDITS 0, CURRENCY_UNLOCK_TOKENS 0\n", printed.Replace("\r", ""));
            }
        }

        [Fact]
        public void TheCheatsInstantRewardIsCollectedFromItsMapSlot()
        {
            using (PlayerRun.Returning("instant", account => account["accountLevel"] = "DEVELOPER"))
            {
                const string Container = D + "CheatDialog(Clone)/container/";
                // No assertion follows: reaching the rewards dialog within Play's 40-second
                // deadline is the whole check.
                Play(() => false, "Dialog opened: RewardsDialog", Cheats.Concat(new[] { Container + "Btn_Cat_Progression", Container + "Btn_Cheat_Get instant reward", D + "CheatDialog(Clone)/categoryButton",
                    Container + "Btn_Cheat_Reload game", D + "MainDialog(Clone)/tabBar/TabButton(Clone)[2]", "[WorldContainer][0]/World(Clone)/maps0/MapSlot_1_2" }).ToArray());
            }
        }

        [Fact]
        public void ALaterStagesLockedSlotShowsItsToast()
        {
            using (PlayerRun run = PlayerRun.Returning("locked-slot"))
            {
                // The account is moved to its next area on the backend before the player starts.
                // The toast line is Play's until text, so it is also the test's only check.
                run.Backend.Accounts.NextArea(run.Backend.Accounts.Login("locked-slot"));

                Play(() => false, "Toast: label_stageUnlockReward_locked", PlayerRun.Confirm, D + "MainDialog(Clone)/tabBar/TabButton(Clone)[2]", "[WorldContainer]/World(Clone)/maps1/MapSlot_2_2");
            }
        }

        [Fact]
        public void SupportShowsTheHelpCenter()
        {
            using (PlayerRun.Returning("support"))
            {
                // Reaching the printed help center line within the deadline is the only check.
                Play(() => false, "[Zendesk] help center https://helpdesk.example", PlayerRun.Confirm, MapTab + "settingsButton", D + "GameOptionsDialog(Clone)/supportButton");
            }
        }

        [Fact]
        public void ASecondChainSwipedRightAfterTheFirstIsAccepted()
        {
            using (PlayerRun run = PlayerRun.Returning("swipes"))
            {
                run.ToTheMenu();
                Frames.Tap(MapTab + "fightButtonAudioComponent");
                Frames.Tap(MapTab + "areaBossWidget/bossFightButton");
                // Waits until a match is installed and the local player's input is allowed.
                // RunUntil fails with the given message if that never happens.
                Frames.RunUntil(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed, "No match.");

                // Two chains, the second where the first's cast moves no card of it, once the
                // grid has settled; one touch queued right after the other.
                List<IGridEntry>[] chains = null;
                // (counted in frames, the match's time: a machine under load runs them slower)
                for (int frame = 0; frame < 3000 && (chains = TwoChains()) == null; frame++)
                {
                    Engine.Frame();
                }
                Assert.True(chains != null, "No two chains on the grid.");
                // Thirty more frames run before the chains are looked up again, so the entries
                // touched are the ones on the grid after those frames.
                for (int i = 0; i < 30; i++)
                {
                    Engine.Frame();
                }
                chains = TwoChains();
                SuperSpellPlayer user = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
                // This is the local player's grid visualizer, used to turn each entry into the
                // GameObject that the touch goes to.
                GridVisualizer visuals = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(user);
                List<float> downs = new List<float>();
                // Records the game time of every touch start, whichever object it lands on.
                EasyTouch.TouchStartHandler onDown = gesture => downs.Add(Time.time);
                EasyTouch.On_TouchStart += onDown;
                foreach (List<IGridEntry> chain in chains)
                {
                    Taps.Touch(chain.Select(entry => visuals.GetEntryVisualizer(entry).gameObject).ToList());
                }
                // Runs up to 900 frames, moving the queued finger every frame, until both touches
                // have gone down.
                for (int i = 0; i < 900 && downs.Count < 2; i++)
                {
                    Taps.MoveFinger();
                    Engine.Frame();
                }
                // The handler is taken off the static EasyTouch event before the asserts, so it
                // does not outlive the test.
                EasyTouch.On_TouchStart -= onDown;

                // The second touch goes down later than the grid input's double-tap window after the
                // first (GridInputManager.maxDoubleClickDuration, 0.25 s), so the game takes it as a new
                // selection of its spell card, not as a second tap.
                Assert.Equal(2, downs.Count);
                Assert.True(downs[1] - downs[0] > 0.25f, "The second touch went down " + (downs[1] - downs[0]) + " s after the first.");
            }
        }

        /// <summary>Two spell cards' chains, the second with no card above one of the first's; or null.</summary>
        private static List<IGridEntry>[] TwoChains()
        {
            // Tries every ordered pair of chains and returns the first pair that passes. A chain
            // never pairs with itself, because each of its entries matches itself with an equal Y
            // and every chain has at least two entries. For example, if the first chain holds
            // (2,3), a second-chain cell at (2,5) rejects the pair, while a cell at (2,1) or (3,5)
            // does not.
            foreach (List<IGridEntry> first in Chains())
            {
                foreach (List<IGridEntry> second in Chains())
                {
                    // A pair is rejected when the first chain has a cell in the same column as one
                    // of the second chain's cells, with a Y at or below that cell's Y. This also
                    // rules out cells the two chains share.
                    if (second.All(entry => !first.Any(taken => taken.Coordinates.X == entry.Coordinates.X && taken.Coordinates.Y <= entry.Coordinates.Y)))
                    {
                        return new[] { first, second };
                    }
                }
            }
            // Returns null when no pair qualifies, and the swipe test then runs another frame and
            // tries again.
            return null;
        }

        /// <summary>Each spell card's chain on the user's grid: the card and the cells that join it.</summary>
        private static List<List<IGridEntry>> Chains()
        {
            SuperSpellPlayer user = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
            IGameGrid grid = GlobalContext.GetModel<IGridModel>().GetGrid(user);
            MatchInputService input = GlobalContext.GetService<MatchInputService>();
            List<List<IGridEntry>> chains = new List<List<IGridEntry>>();
            // Only entries that carry a spell attachment start a chain.
            foreach (IGridEntry card in grid.GetEntries().Where(entry => entry.Attachment is SpellEntryAttachment))
            {
                SpellChain chain = new SpellChain(user);
                // The chain is built greedily. The card itself must pass
                // CanEntryBeAddedToSpellChain, and then each step adds the first entry, in grid
                // order, that is not yet in the chain and may join it. The loop ends when no such
                // entry is found, so the result is the first chain found, not necessarily the
                // longest.
                for (IGridEntry next = card; next != null && input.CanEntryBeAddedToSpellChain(chain, next); )
                {
                    chain.Entries.Add(next);
                    next = grid.GetEntries().FirstOrDefault(entry => !chain.ContainsEntry(entry) && input.CanEntryBeAddedToSpellChain(chain, entry));
                }
                // Cards whose chain stays under two entries are dropped, including a card that
                // could not start a chain at all.
                if (chain.ChainLength >= 2)
                {
                    chains.Add(chain.Entries.ToList());
                }
            }
            return chains;
        }

        private static string Play(Func<bool> done, params string[] lines)
        {
            // With no until text, the run ends only when done holds.
            return Play(done, null, lines);
        }

        /// <summary>
        /// The player's taps from the lines, handed on after each frame, until it has printed the
        /// text (or the condition holds); what it printed.
        /// </summary>
        private static string Play(Func<bool> done, string until, params string[] lines)
        {
            // Console output is captured for the whole run and restored in finally, even when an
            // assert inside the loop throws.
            StringWriter printed = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(printed);
            try
            {
                Taps taps = new Taps(new StringReader(string.Join("\n", lines)));
                // The deadline is 40 seconds of wall-clock time. The loop asserts it before each
                // frame, so missing it fails the test and shows everything printed so far.
                DateTime deadline = DateTime.UtcNow.AddSeconds(40);
                // Both conditions are checked before the first frame, so if done already holds, no
                // tap is ever delivered. Unlike in ScreenTests, until may be null here.
                while (!(until != null && printed.ToString().Contains(until)) && !done())
                {
                    Assert.True(DateTime.UtcNow < deadline, (until ?? "The end") + " was not reached:\n" + printed);
                    Engine.Frame();
                    // Taps are handed on after the frame, one step of the script per loop pass.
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
