/*
 * Lets the player pick a clan region from a popup list and shows the chosen region's localized
 * name. UpdateRegions fills the popup from the game database's clan region data and sets the
 * starting selection. When the popup reports a choice, OnOptionChanged updates SelectedRegion, the
 * label and the popup highlight, then raises OnRegionChanged. InitializeWidget initializes
 * popupList before the first fill.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanRegionSelectorWidget : AWidget
    {
        [SerializeField]            private LocalizedTextComponent       regionText;
        [SerializeField]            private RegionPopupListWidget        popupList;

        public event Action<ClanRegion> OnRegionChanged;

        public ClanRegion SelectedRegion { get; private set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            popupList.Initialize();
            UpdateRegions(false, null);
            popupList.OnOptionChanged += OnOptionChanged;
        }

        /// <summary>
        /// With no explicit region, the default is Undefined when undefined is included and
        /// International otherwise. For example, UpdateRegions(true) selects Undefined and
        /// UpdateRegions(false) selects International. This path does not raise OnRegionChanged.
        /// </summary>
        public void UpdateRegions(bool includeUndefined, ClanRegion selectedRegion = null)
        {
            var regionDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database.ClanRegionDatabase;
            SelectedRegion = selectedRegion ?? (includeUndefined ? regionDatabase.Undefined : regionDatabase.International);
            regionText.SetText(SelectedRegion.LocalizedName);

            popupList.SetRegions(regionDatabase.GetRegions(includeUndefined), SelectedRegion);
        }

        /// <summary>
        /// Only forwards to the popup; SelectedRegion and the label are not changed here.
        /// </summary>
        public void SelectRegion(ClanRegion region)
        {
            popupList.SelectRegion(region);
        }

        public void ShowList(bool instant = false)
        {
            popupList.Show(instant);
        }

        public void HideList(bool instant = false)
        {
            popupList.Hide(instant);
        }

        /// <summary>
        /// The event is raised last, so listeners already see the new SelectedRegion and label.
        /// </summary>
        private void OnOptionChanged(ClanRegion region)
        {
            SelectedRegion = region;
            popupList.SelectRegion(region);
            regionText.SetText(region.LocalizedName);
            OnRegionChanged.TryInvoke(region);
        }
    }

}
