/*
 * Shows a popup list of clan regions with one marked as selected, and reports the region the user
 * picks through OnOptionChanged before hiding itself. Visibility is driven by an animator bool.
 * While shown, the widget listens to the global InputService, so a finished input that lands
 * outside the popup closes it. Cell renderers receive the click callback when they are created and
 * lose it when they are released, so released renderers no longer call into this list.
 */
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Constants;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers;
using Assets._SuperSpellSaga.Scripts.UISystem.Input;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using GameUtilities.Communication.Registries.impl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class RegionPopupListWidget
        : DynamicListWidget<RegionCellData, RegionCellRenderer>, IInputListener
    {
        public event Action<ClanRegion> OnOptionChanged;

        [SerializeField]
        private Animator animator;

        public int SelectedIndex { get; private set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // Jumps straight to the start of the hidden state, so the popup begins closed without
            // playing an animation.
            animator.Play(state_hidden, 0, 0f);
            SelectedIndex = -1;
        }

        protected override void OnRendererCreated(RegionCellRenderer renderer)
        {
            base.OnRendererCreated(renderer);

            renderer.clickCallback = OnSelectOption;
        }

        protected override void OnRendererReleased(RegionCellRenderer renderer)
        {
            base.OnRendererReleased(renderer);

            renderer.clickCallback = null;
        }

        public void SetRegions(IEnumerable<ClanRegion> regions, ClanRegion selectedRegion)
        {
            var entries = new List<RegionCellData>();

            foreach (var region in regions)
            {
                var entry = new RegionCellData();
                entry.Region = region;
                // Selection is decided by equality with selectedRegion, so every matching region
                // is flagged.
                entry.Selected = region == selectedRegion;
                entries.Add(entry);
            }

            SetEntries(entries);
        }

        public void SelectRegion(ClanRegion region)
        {
            // Updates the existing entries in place and refreshes the visible cells instead of
            // rebuilding the list.
            foreach (var entry in listEntries)
            {
                entry.Selected = entry.Region == region;
            }

            layout.CellModel.UpdateCells();
        }

        /// <summary>
        /// Hashed once per instance for the animator calls below; state_hidden is also checked in
        /// InitializeWidget and OnInput.
        /// </summary>
        private readonly int param_visible = Animator.StringToHash("Visible");
        private readonly int state_shown = Animator.StringToHash("Shown");
        private readonly int state_hidden = Animator.StringToHash("Hidden");

        public void Show(bool instant = false)
        {
            animator.SetBool(param_visible, true);

            if (instant)
            {
                // Instant mode also jumps directly to the start of the shown state.
                animator.Play(state_shown, 0, 0f);
            }

            // Registers for global input so that outside taps can close the popup; Hide removes
            // the listener again.
            GlobalContext.GetService<InputService>().Observer.AddListener(this);
        }

        public void Hide(bool instant = false)
        {
            animator.SetBool(param_visible, false);

            if (instant)
            {
                animator.Play(state_hidden, 0, 0f);
            }

            GlobalContext.GetService<InputService>().Observer.RemoveListener(this);
        }

        private void OnSelectOption(RegionCellData data)
        {
            OnOptionChanged.TryInvoke(data.Region);
            // Picking a region closes the popup with its normal, non-instant animation.
            Hide();
        }

        public void OnInput(InputEvent eventData)
        {
            // Ignores input that has not finished, input during an animator transition, input
            // while the popup is already hidden, and taps on the popup itself or any of its
            // children; any other input closes it.
            if (eventData.Phase != EInputPhases.Finished
                || animator.IsInTransition(0)
                || animator.GetCurrentAnimatorStateInfo(0).shortNameHash == state_hidden
                || eventData.Target == gameObject
                || eventData.Target.transform.IsChildOf(transform))
            {
                return;
            }

            Hide();
        }
    }
}
