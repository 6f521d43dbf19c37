/*
 * Turns pointer input on the local player's grid into match actions and detail dialogs. A press
 * (UserActionDown) checks the touched entry and copies the current preview spell chain into a
 * working chain. It then dispatches a select or deselect action, lets PredictSelection try to fill
 * a one-cell gap, or flags the gesture as invalid. The release (UserActionUp) clears that flag and
 * locks in the selection, and a multi-tap opens a spell or token details dialog unless a signal
 * has turned details off. Start must run before any input handler, because it caches the player,
 * grid, visualizer and working collections.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.ApplicationContexts.SuperSpellSaga.Context.impl;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Helpers = Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.TokenDetails;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

public class GridSelectionManager : MonoBehaviour
{
    /// <summary>
    /// Largest allowed offset between an entry's visualizer and its grid position; UserActionDown
    /// and UserActionMultiTap ignore entries that are further off than this.
    /// </summary>
    [SerializeField] private float maximalSelectionDistance = 1f;
    
    private GridVisualizer gridVisualizer;
    /// <summary>
    /// Toggled by SetGridSpellDetailsDialogEnabledSignal; Start sets it back to true, so a value
    /// received between Awake and Start does not survive.
    /// </summary>
    private bool isGridSpellDetailsEnabled = true;
    private SuperSpellPlayer localPlayer;
    private IGameGrid grid;
    /// <summary>
    /// Working chain that is refilled from the preview chain on each press and temporarily extended
    /// by PredictSelection.
    /// </summary>
    private SpellChain inputSpellChain;
    /// <summary>
    /// Set when a gesture starts on an entry that cannot begin a chain; it makes every later press
    /// return false until UserActionUp clears it.
    /// </summary>
    private bool startedWithInvalidEntry;
    /// <summary>
    /// Scratch list for neighbour lookups, given the grid size as its capacity in Start and cleared
    /// before each use.
    /// </summary>
    private List<IGridEntry> gridEntryList;

    private void Awake()
    {
        GlobalContext.GetSignal<SetGridSpellDetailsDialogEnabledSignal>().AddListener(OnSpellDetailsEnabled);
    }
    
    private void Start()
    {
        isGridSpellDetailsEnabled = true;
        localPlayer = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
        grid = GlobalContext.GetModel<IGridModel>().GetGrid(localPlayer);
        gridVisualizer = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(localPlayer);
        inputSpellChain = new SpellChain(localPlayer);
        gridEntryList = new List<IGridEntry>(GlobalContext.GetModel<IGridModel>().GetGrid(localPlayer).Size);
    }
    
    protected void OnDestroy()
    {
        GlobalContext.GetSignal<SetGridSpellDetailsDialogEnabledSignal>().RemoveListener(OnSpellDetailsEnabled);   
    }
    
    public void UserActionUp()
    {
        // Cleared even when input is not allowed, so the next gesture is never blocked by the
        // previous one.
        startedWithInvalidEntry = false;
        
        if (GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed)
        {
            // The lock-in is scheduled for the next turn the action service allows, the same way
            // select and deselect actions are.
            ObscuredInt executionTurn = GlobalContext.GetService<MatchActionService>().GetNextPossibleExecutionTurn();
            IAction lockInSelectionAction = new LockInSelectionAction(localPlayer, executionTurn);
            GlobalContext.GetSignal<RegisterPlayerActionSignal>().Dispatch(lockInSelectionAction);
            GlobalContext.GetSignal<PlayerGridInputFinishedSignal>().Dispatch();
        }
    }

    public void OnSpellDetailsEnabled(bool isEnabled)
    {
        isGridSpellDetailsEnabled = isEnabled;
    }
    
    public bool UserActionDown(GridCoordinates coordinate)
    {
        if (startedWithInvalidEntry)
        {
            return false;
        }
        
        // Can't do anything if we can't enter input at all
        if (!GlobalContext.GetModel<IMatchPlayerInputModel>().InputAllowed)
        {
            return false;
        }
        
        // Each early false return means the press did not reach a usable entry: it is null, off
        // the grid, has no visualizer, or its visualizer is too far from its position.
        IGridEntry entry = grid.GetEntry(coordinate);
        if (entry == null || !entry.IsOnGrid)
        {
            return false;
        }
        
        AGridEntryVisualizer visualizer = gridVisualizer.GetEntryVisualizer(entry);
        if (visualizer == null)
        {
            return false;
        }
        
        if (visualizer.GetDistanceToEntryPosition() > maximalSelectionDistance)
        {
            return false;
        }
        
        // The started signal fires only while no input is running, so repeated presses within one
        // input do not start it again.
        if (!GlobalContext.GetModel<IMatchPlayerInputModel>().IsInputRunning)
        {
            GlobalContext.GetSignal<PlayerGridInputStartedSignal>().Dispatch();
        }
        
        ObscuredInt nextTurn = GlobalContext.GetService<MatchActionService>().GetNextPossibleExecutionTurn();

        // Add entry to spell chain if valid
        ISpellChain realChain = GlobalContext.GetService<MatchInputService>().GetCurrentPreviewSpellChain(localPlayer);
        // The checks below run on inputSpellChain after GetCopy fills it from the preview chain;
        // PredictSelection later appends to and removes from this working chain.
        realChain.GetCopy(inputSpellChain);
        
        // Deselect entry if necessary, no matter if we have adjacency or not
        if (inputSpellChain.ContainsEntry(entry))
        {
            IAction deselectAction = new DeselectEntryAction(localPlayer, nextTurn, entry.Id);
            GlobalContext.GetSignal<RegisterPlayerActionSignal>().Dispatch(deselectAction);
        }
        else if (GlobalContext.GetService<MatchInputService>().CanEntryBeAddedToSpellChain(inputSpellChain, entry))
        {
            IAction selectAction = new SelectEntryAction(localPlayer, nextTurn, entry.Id);
            GlobalContext.GetSignal<RegisterPlayerActionSignal>().Dispatch(selectAction);
        }
        else if (realChain.ChainLength > 0)
        {
            PredictSelection(entry);
        }
        else
        {
            startedWithInvalidEntry = true;
            if (!GlobalContext.GetService<MatchInputService>().HasEntryBeenConsumed(entry))
            {
                entry.Attachment.InteractionEventDispatcher.OnInvalidInteraction();
                GlobalContext.GetSignal<InvalidCastStartSignal>().Dispatch(coordinate);
            }
        }
        
        // True on every path past the early checks, including invalid and predicted taps, because
        // the press did reach a usable entry.
        return true;
    }

    /// <summary>
    /// Tries to bridge one missing cell between the chain's last entry and the tapped entry. Each
    /// unchained neighbour of the tapped entry is appended together with the tapped entry, and the
    /// chain is validated; the first valid pair is dispatched as two selections in the same turn.
    /// Example: the chain ends at A and the tap lands on C two steps away; C's neighbour B is tried
    /// as A, B, C.
    /// </summary>
    private void PredictSelection(IGridEntry entry)
    {
        // Nothing can be bridged without a last entry, and an entry that is already chained cannot
        // be appended a second time.
        if (inputSpellChain.ChainLength == 0 || inputSpellChain.ContainsEntry(entry))
        {
            entry.Attachment.InteractionEventDispatcher.OnInvalidInteraction();
            return;
        }

        if (entry.Coordinates.DistanceTo(inputSpellChain.Last.Coordinates) != 2) // if equal to 2, then there was no adjacency found
        {
            entry.Attachment.InteractionEventDispatcher.OnInvalidInteraction();
            return;
        }

        // SelectEntries fills the shared list, so it is cleared first to drop neighbours left over
        // from an earlier call.
        gridEntryList.Clear();
        new GridEntrySelector(new AdjacentGridCoordinateSelector()).SelectEntries(entry.Grid, entry.Coordinates, gridEntryList);
        foreach (IGridEntry middleEntry in gridEntryList)
        {
            if (!inputSpellChain.ContainsEntry(middleEntry))
            {
                // Only adjacency to the tapped entry is checked here; whether the candidate also
                // links to the chain's last entry is left to IsSpellChainValid.
                if (entry.Coordinates.IsAdjacent(middleEntry.Coordinates))
                {
                    inputSpellChain.Entries.Add(middleEntry);
                    inputSpellChain.Entries.Add(entry);

                    bool isChainValid = GlobalContext.GetService<MatchInputService>().IsSpellChainValid(inputSpellChain, false);
                    if (isChainValid)
                    {
                        ObscuredInt nextTurn = GlobalContext.GetService<MatchActionService>().GetNextPossibleExecutionTurn();
                        GlobalContext.GetSignal<RegisterPlayerActionSignal>().Dispatch(new SelectEntryAction(localPlayer, nextTurn, middleEntry.Id));
                        // Dispatched in chain order, with the middle entry first, matching the
                        // order that was just validated.
                        GlobalContext.GetSignal<RegisterPlayerActionSignal>().Dispatch(new SelectEntryAction(localPlayer, nextTurn, entry.Id));
                        return;
                    }
                    
                    // Neither entry was in the chain before the trial appends, so removing them
                    // restores the chain exactly for the next candidate.
                    inputSpellChain.Entries.Remove(middleEntry);
                    inputSpellChain.Entries.Remove(entry);
                }
            }
        }

        // Reached when no neighbour produced a valid chain.
        entry.Attachment.InteractionEventDispatcher.OnInvalidInteraction();
    }
    
    /// <summary>
    /// Unlike UserActionDown, this ignores InputAllowed and IsOnGrid, and it measures the distance
    /// between the coordinate's world position and the visualizer's transform.
    /// </summary>
    public void UserActionMultiTap(GridCoordinates coordinate, int tapCount)
    {
        IGridEntry entry = grid.GetEntry(coordinate);
        if (entry == null)
        {
            return;
        }

        AGridEntryVisualizer visualizer = gridVisualizer.GetEntryVisualizer(entry);
        if (visualizer == null)
        {
            return;
        }
        
        float distanceToEntryPosition = Vector3.Distance(gridVisualizer.GetWorldPosition(coordinate), visualizer.transform.position);
        if (distanceToEntryPosition > maximalSelectionDistance)
        {
            return;
        }

        if (!isGridSpellDetailsEnabled)
        {
            return;
        }

        // Only spell and token attachments open a dialog; any other attachment type does nothing.
        if (entry.Attachment.Type == Helpers.EAttachmentTypes.Spell)
        {
            SpellEntryAttachment spellEntryAttachment = (SpellEntryAttachment)entry.Attachment;
            ISpellCard spell = ((SpellEntryAttachment)spellEntryAttachment).Spell;

            SpellDetailsDialogContext spellDetailsDialogContext =
                SpellDetailsDialogContext.CreateFromSpellDefinition(spell.SpellDefinition, spell.Level);
            // Both details dialogs use the same 0.25 underlay opacity.
            spellDetailsDialogContext.UnderlayOpacity = 0.25f;

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellDetailsDialog>(spellDetailsDialogContext);
        }
        else if (entry.Attachment.Type == Helpers.EAttachmentTypes.Token)
        {
            TokenEntryAttachment tokenEntryAttachment = (TokenEntryAttachment)entry.Attachment;

            TokenDetailsDialogContext tokenDetailsDialogContext = new TokenDetailsDialogContext(tokenEntryAttachment.Definition, tokenEntryAttachment.TokenLevel, 0.25f);

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<TokenDetailsDialog>(tokenDetailsDialogContext);
        }
    }
}
