/*
 * Draws the local player's current spell chain as a line through the world positions of its grid
 * entries, colored with the trail color of the chain's first mana type. Handlers subscribe to
 * global signals in Start and unsubscribe in OnDestroy. Chain updates redraw the line, while
 * interruption, lock-in, lock-in failure and match end disable it. The last mana type is cached so
 * the color lookup runs only when that type changes.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Global = GameUtilities.Communication.Registries.impl;
using UnityEngine;

public class CastTrailProjector : MonoBehaviour
{
    [SerializeField]
    public LineRenderer lineRenderer;
    /// <summary>
    /// Mana type whose trail color is currently applied; it stays set across hides, so a new chain
    /// of the same type keeps the earlier color.
    /// </summary>
    private ManaDefinition trailManaType;

    private void Start()
    {
        Global.GlobalContext.GetSignal<SpellChainUpdatedSignal>().AddListener(OnSpellChainUpdated);
        Global.GlobalContext.GetSignal<SpellChainLockedInSignal>().AddListener(OnSpellChainLockedIn);
        Global.GlobalContext.GetSignal<SpellChainLockInFailedSignal>().AddListener(OnSpellChainLockInFailed);
        Global.GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
        Global.GlobalContext.GetSignal<SpellChainInterruptedSignal>().AddListener(OnSpellChainInterrupted);
    }

    /// <summary>
    /// Removes the same five listeners added in Start so the global signals keep no handlers of a
    /// destroyed component.
    /// </summary>
    protected void OnDestroy()
    {
        Global.GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(OnSpellChainUpdated);
        Global.GlobalContext.GetSignal<SpellChainLockedInSignal>().RemoveListener(OnSpellChainLockedIn);
        Global.GlobalContext.GetSignal<SpellChainLockInFailedSignal>().RemoveListener(OnSpellChainLockInFailed);
        Global.GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
        Global.GlobalContext.GetSignal<SpellChainInterruptedSignal>().RemoveListener(OnSpellChainInterrupted);
    }

    private void OnSpellChainInterrupted(SuperSpellPlayer player)
    {
        // Only the local player's trail is drawn here, so opponent interruptions are ignored.
        if (player.IsLocalPlayer)
        {
            HideTrail();
        }
    }

    private void OnSpellChainUpdated(ISpellChain spellChain, EActionTypes spellChainActionType)
    {
        if (spellChain.Owner.IsLocalPlayer)
        {

            // An empty chain hides the line and returns before First is accessed.
            if (spellChain.ChainLength == 0)
            {
                HideTrail();
                return;
            }
            // file mana color
            if (trailManaType != spellChain.First.Attachment.ManaType)
            {
                trailManaType = spellChain.First.Attachment.ManaType;
                var matchDefinition = Global.GlobalContext.GetService<ManaService>()
                    .GetMatchDefinition(trailManaType);
                lineRenderer.startColor = lineRenderer.endColor = matchDefinition.TrailColor;
            }

            this.lineRenderer.enabled = true;
            // The point count is set before SetPosition so that indices 0 to ChainLength-1 are
            // valid; a chain of 3 entries gives 3 points.
            this.lineRenderer.positionCount = spellChain.ChainLength;

            IGridModel gridModel = Global.GlobalContext.GetModel<IGridModel>();
            // Positions come from the owner's own grid visualizer, so each entry's coordinates map
            // into that grid's world space.
            GridVisualizer gridVisualizer = gridModel.GridProjector.GetGrid(spellChain.Owner);

            for (int i = 0; i < spellChain.Entries.Count; i++)
            {
                IGridEntry gridEntry = spellChain.Entries[i];
                Vector3 worldPosition = gridVisualizer.GetWorldPosition(gridEntry.Coordinates);
                this.lineRenderer.SetPosition(i, worldPosition);
            }
        }
    }

    private void OnSpellChainLockInFailed(ISpellChain spellChain)
    {
        if (spellChain.Owner.IsLocalPlayer)
        {
            HideTrail();
        }
    }

    private void OnSpellChainLockedIn(ISpellChain spellChain)
    {
        if (spellChain.Owner.IsLocalPlayer)
        {
            HideTrail();
        }
    }

    private void HideTrail()
    {
        lineRenderer.enabled = false;
    }

    /// <summary>
    /// Hides the trail on match end whichever player the result favors.
    /// </summary>
    private void OnMatchFinished(MatchResultVO result)
    {
        HideTrail();
    }
}
