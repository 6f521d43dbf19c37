/*
 * Plays a returning player into the map's boss fight, finds an entry on the local player's grid,
 * and feeds Taps a tap line naming the scene path of that entry's visualizer, then checks which
 * details dialog the double tap opens. A listener on the open-dialog signal keeps the last context
 * of the wanted kind, so the waits can poll a captured variable. Console output is silenced while
 * taps are delivered and restored in a finally block. BossFight, an internal helper, taps the
 * map's fight buttons and waits for a match that accepts input.
 */
using System;
using System.IO;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.TokenDetails;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Screen
{
    /// <summary>The player's double tap on the match grid (a "double" tap line), as the game's grid input takes it.</summary>
    [Collection("GlobalContext")]
    public class DoubleTapTests
    {
        private const string MapTab = "DialogController/MainDialog(Clone)/tabView/content/MapTab(Clone)/";

        [Fact]
        public void ADoubleTapOnASpellCardOpensItsDetailsAndTheMatchPlaysOn()
        {
            using (PlayerRun run = PlayerRun.Returning("double-tap"))
            {
                run.ToTheMenu();
                SuperSpellPlayer user = BossFight();
                IGridEntry card = null;
                // Polls each frame until a spell card is on the grid, keeping it in card through
                // the assignment inside the condition.
                Frames.RunUntil(() => (card = GlobalContext.GetModel<IGridModel>().GetGrid(user).GetEntries().FirstOrDefault(entry => entry.Attachment is SpellEntryAttachment)) != null, "No spell card on the grid.");
                // The tap line addresses the card by its visualizer's path in the scene, not by
                // the model entry.
                string path = Taps.PathOf(GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(user).GetEntryVisualizer(card).transform);
                SpellDetailsDialogContext shown = null;
                // The ?? keeps an earlier spell context when a dialog of another kind opens, so
                // that dialog does not clear it.
                GlobalContext.GetSignal<OpenDialogSignal>().AddListener(vo => shown = vo.Context as SpellDetailsDialogContext ?? shown);

                // The tap line's double tap: the card's details, then the back key closes them and the match goes on.
                Taps taps = new Taps(new StringReader("double " + path));
                TextWriter console = Console.Out;
                // Console output is discarded while the taps run, and the finally block restores
                // the writer even when the wait fails.
                Console.SetOut(TextWriter.Null);
                try
                {
                    // Deliver is called on every frame of the wait until the details context
                    // arrives.
                    Frames.RunUntil(() => { taps.Deliver(); return shown != null; }, "The double tap opened no details.");
                }
                finally
                {
                    Console.SetOut(console);
                }
                // The dialog shows the exact spell definition of the tapped card.
                Assert.Same(((SpellEntryAttachment)card.Attachment).Spell.SpellDefinition, shown.SpellDefinition);
                SpellDetailsDialog dialog = UnityEngine.Object.FindObjectOfType<SpellDetailsDialog>();
                Frames.RunUntil(() => dialog.IsOpen, "The details did not open.");
                // Dispatching the back button signal closes the details, and input must still be
                // allowed afterwards, so the match still takes the player's swipes.
                GlobalContext.GetSignal<BackButtonPressedSignal>().Dispatch();
                Frames.RunUntil(() => !dialog.IsOpen, "The details did not close.");
                Assert.True(GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed);
            }
        }

        [Fact]
        public void ADoubleTapOnADropletTokenOpensTheTokensDetails()
        {
            using (PlayerRun run = PlayerRun.Returning("double-tap-token"))
            {
                run.ToTheMenu();
                SuperSpellPlayer user = BossFight();
                IGridModel grids = GlobalContext.GetModel<IGridModel>();
                MatchResultVO finished = null;
                // A finished match is kept so the loop below can start a new fight.
                GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(result => finished = result);

                TokenDetailsDialogContext shown = null;
                GlobalContext.GetSignal<OpenDialogSignal>().AddListener(vo => shown = vo.Context as TokenDetailsDialogContext ?? shown);
                IGridEntry token = null;
                // A droplet that goes (cleared, cast over) before the tap is followed by the next one.
                for (int droplets = 0; droplets < 3 && shown == null; droplets++)
                {
                    // The user's water bolts, swiped until one puts its droplet on the user's grid.
                    token = null;
                    // Up to 20000 frames per droplet, each polling the grid for its first token
                    // entry and stopping as soon as one is found.
                    for (int frame = 0; frame < 20000 && (token = grids.GetGrid(user).GetEntries().FirstOrDefault(entry => entry.Attachment is TokenEntryAttachment)) == null; frame++)
                    {
                        Engine.Frame();
                        if (finished != null)
                        {
                            // The fight ended before a water bolt could be swiped (one card of the
                            // deck's nine): back to the menu, and the next fight.
                            Results.ResultTaps.End(finished);
                            // Waits until the main dialog is back and the main menu context is
                            // installed before the next fight starts.
                            Frames.Play(() => Frames.Open<MainDialog>() != null && GlobalContext.IsContextInstalled("MainMenuContext"));
                            finished = null;
                            // The new fight brings a new local player and grid model, so both
                            // references are taken again.
                            user = BossFight();
                            grids = GlobalContext.GetModel<IGridModel>();
                        }
                        else if (!Taps.MoveFinger())
                        {
                            // When MoveFinger returns false, the water bolts are swiped again.
                            Dialogs.MenuDialogsTests.CastWaterBolts(user);
                        }
                    }
                    // Fails if 20000 frames pass without a droplet.
                    Assert.NotNull(token);

                    // The double tap where the droplet shows: its details.
                    Taps taps = new Taps(new StringReader("double " + Taps.PathOf(grids.GridProjector.GetGrid(user).GetEntryVisualizer(token).transform)));
                    TextWriter console = Console.Out;
                    Console.SetOut(TextWriter.Null);
                    try
                    {
                        // The wait also ends when the token leaves the grid; shown is still null
                        // then, so the outer loop tries the next droplet, three at most.
                        Frames.RunUntil(() => { taps.Deliver(); return shown != null || !grids.GetGrid(user).GetEntries().Contains(token); }, "The double tap opened no token details.");
                    }
                    finally
                    {
                        Console.SetOut(console);
                    }
                }
                // Fails if all three droplets were gone before a tap opened their details.
                Assert.NotNull(shown);
                // The details show the definition of the last token found.
                Assert.Same(((TokenEntryAttachment)token.Attachment).Definition, shown.TokenDefinition);
            }
        }

        /// <summary>The map's area boss fight, once the user may swipe: the user's player.</summary>
        internal static SuperSpellPlayer BossFight()
        {
            Frames.Tap(MapTab + "fightButtonAudioComponent");
            Frames.Tap(MapTab + "areaBossWidget/bossFightButton");
            // The model is read only after the context check passes, because && short-circuits.
            Frames.RunUntil(() => GlobalContext.IsContextInstalled("MatchContext") && GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed, "No match.");
            // The local player of the new match, which the grid model uses to find this player's
            // grid.
            return GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
        }
    }
}
