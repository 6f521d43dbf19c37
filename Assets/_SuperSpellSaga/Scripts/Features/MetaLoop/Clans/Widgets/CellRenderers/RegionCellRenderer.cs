/*
 * Pairs a ClanRegion with a selection flag and renders it as a clickable row. On each data update,
 * the overlay and the indicator are both toggled from the Selected flag and the region's localized
 * name is set. Clicks forward the cell's current data object to clickCallback.
 */
using System;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    /// <summary>
    /// Selected is a settable property, so selection can change on an existing data object; the
    /// cell reflects the change only on its next data update.
    /// </summary>
    public class RegionCellData
    {
        public bool Selected { get; set; }
        public ClanRegion Region;
    }

    public class RegionCellRenderer : DynamicCellRenderer<RegionCellData>
    {
        #region Inspector

        [SerializeField]
        private GameObject selectedOverlay;

        [SerializeField]
        private GameObject selectedIndicator;

        [SerializeField]
        private LocalizedTextComponent regionName;

        [SerializeField]
        private Button button;

        #endregion

        /// <summary>
        /// Public field assigned from outside; it receives the same RegionCellData instance the
        /// cell renders.
        /// </summary>
        public Action<RegionCellData> clickCallback;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            this.button.onClick.AddListener(this.OnClicked);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            // Removes the listener added in InitializeWidget; both calls use this.OnClicked, and
            // such delegates compare equal, so the earlier registration is found.
            this.button.onClick.RemoveListener(this.OnClicked);
        }

        private void OnClicked()
        {
            this.clickCallback.TryInvoke(this.data);
        }

        /// <summary>
        /// Refreshes in the update hook rather than OnDataApplied, so the overlay, indicator and
        /// name all follow each data update.
        /// </summary>
        protected override void OnDataUpdated()
        {
            base.OnDataUpdated();

            this.selectedOverlay.SetActive(this.data.Selected);
            this.selectedIndicator.SetActive(this.data.Selected);
            this.regionName.SetText(this.data.Region.LocalizedName);
        }
    }
}
