/*
 * Shows a floating info panel beside the local player's spell chain while that player builds a
 * spell. Start caches the local player, their input state and their grid visualizer, subscribes to
 * the match signals, and hides the panel; OnDestroy removes the same listeners. A spell-chain
 * update from the owner draws that chain with animation. Grid changes, damage, casts,
 * active-effect changes and turn updates instead re-read the preview chain from the input state
 * and redraw without animation, and only while a spell is being built. Interruption, input finish
 * and match end hide the panel.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    using Features.GridSystem.Models;
    using Features.GridSystem.Scrolls;
    using Features.GridSystem.Signals;
    using Features.MatchInputSystem.Helpers;
    using Features.MatchInputSystem.Signals;
    using Features.MatchInputSystem.VOs;
    using Features.MatchSystem.Models;
    using Features.MatchSystem.Signals;
    using Features.MatchSystem.VOs;
    using Features.PlayerSystem.Services;
    using Features.PlayerSystem.Signals;
    using Features.SpellSystem.Signals;
    using Features.SpellSystem.VOs;
    using GameUtilities.Communication.Registries.impl;
    using RSG;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class SpellChainInfoPanelController : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private SpellChainInfoPanel panel;
        /// <summary>
        /// Switched off while the panel is moved and flipped, then switched back on before data is
        /// set and the panel is shown.
        /// </summary>
        [SerializeField]
        private Canvas canvas;

        #endregion Inspector Fields

        #region Cached Fields

        /// <summary>
        /// Local player resolved in Start; each owner check in this class compares against it.
        /// </summary>
        private SuperSpellPlayer owner;
        private IPlayerInputState inputState;
        private GridVisualizer gridVisualizer;

        #endregion Cached Fields

        #region Methods

        private void Start()
        {
            // The owner has to be resolved first, because the input-state and grid lookups below
            // are keyed by it.
            owner = GlobalContext.GetService<PlayerService>().GetLocalPlayer();
            inputState = GlobalContext.GetModel<IMatchPlayerInputModel>().GetPlayerInputState(owner);
            gridVisualizer = GlobalContext.GetModel<IGridModel>().GridProjector.GetGrid(owner);

            GlobalContext.GetSignal<SpellChainUpdatedSignal>().AddListener(OnSpellChainUpdated);
            GlobalContext.GetSignal<SpellChainInterruptedSignal>().AddListener(OnSpellChainInterrupted);
            GlobalContext.GetSignal<PlayerGridInputFinishedSignal>().AddListener(OnInputFinished);

            GlobalContext.GetSignal<GridEntryDestroyedSignal>().AddListener(OnGridEntryDestroyed);
            GlobalContext.GetSignal<UpdateGridsSignal>().AddListener(OnUpdatedGrids);
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>().AddListener(OnPlayerDamaged);

            GlobalContext.GetSignal<SpellCastStartedSignal>().AddListener(OnSpellCastStarted);
            GlobalContext.GetSignal<SpellCastFinishedSignal>().AddListener(OnSpellCastFinished);

            GlobalContext.GetSignal<ActiveSpellEffectCanceledSignal>().AddListener(OnActiveSpellUpdate);
            GlobalContext.GetSignal<ActiveSpellEffectTimedOutSignal>().AddListener(OnActiveSpellUpdate);
            GlobalContext.GetSignal<ActiveSpellEffectSetSignal>().AddListener(OnActiveSpellUpdate);

            GlobalContext.GetSignal<TurnUpdatedSignal>().AddListener(OnTurnUpdated);

            // Registered with AddListenerOnce; OnDestroy still removes it, which covers
            // destruction before the match ends.
            GlobalContext.GetSignal<MatchFinishedSignal>().AddListenerOnce(OnMatchFinished);

            panel.Initialize();
            panel.Hide();
        }

        protected void OnDestroy()
        {
            GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);

            GlobalContext.GetSignal<SpellChainUpdatedSignal>().RemoveListener(OnSpellChainUpdated);
            GlobalContext.GetSignal<SpellChainInterruptedSignal>().RemoveListener(OnSpellChainInterrupted);
            GlobalContext.GetSignal<PlayerGridInputFinishedSignal>().RemoveListener(OnInputFinished);

            GlobalContext.GetSignal<GridEntryDestroyedSignal>().RemoveListener(OnGridEntryDestroyed);
            GlobalContext.GetSignal<UpdateGridsSignal>().RemoveListener(OnUpdatedGrids);
            GlobalContext.GetSignal<PlayerReceivedDamageSignal>().RemoveListener(OnPlayerDamaged);

            GlobalContext.GetSignal<SpellCastStartedSignal>().RemoveListener(OnSpellCastStarted);
            GlobalContext.GetSignal<SpellCastFinishedSignal>().RemoveListener(OnSpellCastFinished);

            GlobalContext.GetSignal<ActiveSpellEffectCanceledSignal>().RemoveListener(OnActiveSpellUpdate);
            GlobalContext.GetSignal<ActiveSpellEffectTimedOutSignal>().RemoveListener(OnActiveSpellUpdate);
            GlobalContext.GetSignal<ActiveSpellEffectSetSignal>().RemoveListener(OnActiveSpellUpdate);

            GlobalContext.GetSignal<TurnUpdatedSignal>().RemoveListener(OnTurnUpdated);
        }

        private void OnSpellChainInterrupted(SuperSpellPlayer player)
        {
            // Interruptions of other players' chains leave this panel untouched.
            if (player != owner)
            {
                return;
            }

            panel.Hide();
        }

        /// <summary>
        /// Shared by the grid callbacks: it redraws without animation, but only for grid changes
        /// that belong to the owner.
        /// </summary>
        private void UpdateAfterGridChange(SuperSpellPlayer player)
        {
            if (player != owner)
            {
                return;
            }

            UpdatePanel(false);
        }

        /// <summary>
        /// Redraws from the input state rather than from a signal payload, fetching the preview
        /// chain for the owner's current action chain id. When no spell is being built nothing
        /// happens, so a visible panel keeps its last content.
        /// </summary>
        private void UpdatePanel(bool animate)
        {
            if (inputState.IsBuildingSpell)
            {
                Int32 actionChainId = GlobalContext.GetModel<IMatchActionModel>().GetCurrentActionChainId(owner);
                UpdatePanel((ISpellChain)inputState.GetPreviewSpellChain(actionChainId), animate);
            }
        }

        /// <summary>
        /// An empty chain (length 0 or less) hides the panel. A chain whose first entry has no
        /// SpellEntryAttachment returns early and leaves the panel as it was. Otherwise the panel
        /// is placed at the world position of the chain's last entry.
        /// </summary>
        private void UpdatePanel(ISpellChain spellChain, bool animate)
        {
            if (spellChain.ChainLength <= 0)
            {
                panel.Hide();
                return;
            }

            SpellEntryAttachment spellAttachment = spellChain.First.Attachment as SpellEntryAttachment;
            if (spellAttachment == null)
            {
                return;
            }

            canvas.enabled = false;
            panel.transform.position = gridVisualizer.GetWorldPosition(spellChain.Last.Coordinates);
            // Flips the panel to the left only when the last entry sits in the grid's rightmost
            // column: with width 6, X 4 gives the right side and X 5 the left.
            if (spellChain.Last.Coordinates.X < spellChain.Last.Grid.Width - 1)
            {
                panel.SetToRightSide();
            }
            else
            {
                panel.SetToLeftSide();
            }
            canvas.enabled = true;
            panel.SetData(spellAttachment.Spell, spellChain, animate);
            panel.Show();
        }

        /// <summary>
        /// This signal carries no player, so any input finish hides the panel.
        /// </summary>
        private void OnInputFinished()
        {
            panel.Hide();
        }

        private void OnActiveSpellUpdate(ActiveSpell spell)
        {
            UpdatePanel(false);
        }

        private void OnSpellCastFinished(SpellCastVO cast)
        {
            UpdatePanel(false);
        }

        private void OnSpellCastStarted(SpellCastVO obj)
        {
            UpdatePanel(false);
        }

        private void OnMatchFinished(MatchResultVO result)
        {
            panel.Hide();
        }

        #endregion Methods

        #region Signal Callbacks

        private void OnUpdatedGrids()
        {
            // Grid refreshes carry no player, so the owner is passed and the owner check always
            // passes.
            UpdateAfterGridChange(owner);
        }

        private void OnGridEntryDestroyed(IGridEntry entry)
        {
            // Only entries from the owner's grid cause a redraw.
            UpdateAfterGridChange(entry.Grid.Owner);
        }

        /// <summary>
        /// Damage to any player triggers a redraw; UpdatePanel still requires the owner to be
        /// building a spell.
        /// </summary>
        private void OnPlayerDamaged(DamageResult player)
        {
            UpdatePanel(false);
        }

        /// <summary>
        /// The only path that animates, and it draws the signalled chain instead of re-reading the
        /// preview chain.
        /// </summary>
        private void OnSpellChainUpdated(ISpellChain spellChain, EActionTypes spellChainActionType)
        {
            if (spellChain.Owner != owner)
            {
                return;
            }

            UpdatePanel(spellChain, true);
        }

        private void OnTurnUpdated()
        {
            UpdatePanel(false);
        }

        #endregion Signal Callbacks
    }
}
