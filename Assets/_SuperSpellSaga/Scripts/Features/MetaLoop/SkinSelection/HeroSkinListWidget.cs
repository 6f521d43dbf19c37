/*
 * Builds and manages the list of skin cells for one hero, reusing cell instances through a
 * component pool. SetHero rebuilds the list from the hero's skin storage and marks the active skin
 * as selected without notifying the listener. A user click goes through OnCellSelected, which does
 * notify it. The selectedCell field tracks the selection, and SelectCell switches it by
 * deselecting the old cell first. UpdateUI, UpdateCell and UpdateNotifications only refresh cells
 * already in the list and never add or remove cells.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityEngine;
using UnityUtilities.Extensions;
using UnityUtilities.Pooling;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection
{
    public class HeroSkinListWidget : AWidget
    {
        [SerializeField] private UILayouter listContainer;
        [SerializeField] private HeroSkinCell cellPrefab;
        
        private ComponentPool<HeroSkinCell> cellPool;
        private List<HeroSkinCell> cells;

        private Action<HeroSkin> skinSelectedCallback;

        /// <summary>
        /// This is null until a cell has been selected.
        /// </summary>
        public HeroSkin SelectedSkin => selectedCell != null ? selectedCell.Skin : null;
        
        private HeroSkinCell selectedCell;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            
            // The pool is created with 10 cells and parented under the layout container, so cells
            // taken from it already sit inside the list.
            cellPool = new ComponentPool<HeroSkinCell>(cellPrefab, 10){Parent = listContainer.transform};
            cellPool.FillPool();

            cells = new List<HeroSkinCell>(10);
            
            // Automatic layout is turned off so that adding cells one by one does not relayout
            // each time. BuildList asks for a single forced rebuild after all cells are placed.
            listContainer.DisableAutoLayouting();
        }

        public void SetHero(Hero hero)
        {
            BuildList(hero.SkinStorage);
            SelectSkin(hero.SkinStorage.ActiveSkin);
        }

        public void SelectSkin(HeroSkin skin)
        {
            foreach (var cell in cells)
            {
                // If no cell holds the skin, for example because BuildList filtered it out,
                // nothing is selected and the previous selection stays.
                if (cell.Skin.Equals(skin))
                {
                    SelectCell(cell, false);
                    break;
                }
            }
        }

        public void UpdateUI()
        {
            foreach (var cell in cells)
            {
                cell.UpdateUI();
            }
        }

        public void UpdateCell(int skinId)
        {
            foreach (var cell in cells)
            {
                // The loop does not stop at the first match, so every cell with this skin id is
                // refreshed.
                if (cell.Skin.Id != skinId)
                    continue;
                cell.UpdateUI();
            }
        }

        public void SetSkinSelectedCallback(Action<HeroSkin> callback)
        {
            skinSelectedCallback = callback;
        }

        public void UpdateNotifications(int skinId)
        {
            foreach (var cell in cells)
            {
                if (cell.Skin.Id != skinId)
                    continue;
                cell.UpdateNotifications();
            }
        }

        private void BuildList(HeroSkinStorage skinStorage)
        {
            // The temporary list is borrowed from a shared pool and handed back once the cells are
            // built.
            var skins = ListPool<HeroSkin>.Get();
            skinStorage.GetSkins(skins);

            var user = GlobalContext.GetModel<IGameState>().User;
            int totalMapPoints = GlobalContext.GetService<MapProgressService>()
                .GetStageDefinition(user.AreaDefinitionId.Value, user.StageDefinitionId.Value).MapPoints;
            // The unlock threshold compares against the user's stage points plus the map points of
            // the current stage. For example, 40 stage points plus 100 map points gives 140.
            int stagePoints = user.StagePoints + totalMapPoints;

            // The loop walks backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            for (var i = skins.Count; i-- > 0;)
            {
                // Only skins that are still NotFound are hidden by the threshold. With 140 points,
                // a NotFound skin needing 150 is dropped, while a skin the player already found
                // stays whatever its requirement.
                if (skins[i].GetState() == ESkinStates.NotFound && skins[i].Definition.MinStagePoints > stagePoints)
                {
                    skins.RemoveAt(i);
                }
            }

            skins.Sort(SortSkins);

            // Cells from the previous build go back to the pool before new ones are taken.
            ClearList();

            foreach (var skin in skins)
            {
                // Invisible skins are skipped after sorting, so they use no cell.
                if (!skin.IsVisibleForPlayer)
                    continue;
                
                var item = cellPool.Get();
                item.SetSkin(skin);
                item.SetClickCallback(OnCellSelected);
                // Pooled cells can come back in any sibling order, so moving each one last makes
                // the on-screen order follow the sorted order.
                item.transform.SetAsLastSibling();
                cells.Add(item);
            }
            ListPool<HeroSkin>.Pool(skins);
            listContainer.RebuildLayout(forceImmediately: true);
        }

        private void ClearList()
        {
            foreach (var cell in cells)
            {
                // The callback is cleared so that a pooled cell cannot report clicks to this
                // widget.
                cell.SetClickCallback(null);
                cellPool.Pool(cell);
            }
            cells.Clear();
        }

        private int SortSkins(HeroSkin x, HeroSkin y)
        {
            // Sorts by rarity weight from highest to lowest, then by skin name in ordinal order.
            // For weights 3 and 1, 3.CompareTo(1) is 1, and multiplying by -1 gives -1, so the
            // weight-3 skin comes first.
            int result = x.Definition.Rarity.Weight.CompareTo(y.Definition.Rarity.Weight) * -1;
            if (result == 0)
            {
                result = string.CompareOrdinal(x.Definition.SkinName, y.Definition.SkinName);
            }
            return result;
        }

        private void OnCellSelected(HeroSkinCell cell)
        {
            SelectCell(cell, true);
        }

        private void SelectCell(HeroSkinCell cell, bool informListener)
        {
            if (selectedCell != null)
            {
                // Selecting the skin that is already selected changes nothing and does not notify
                // the listener again.
                if (selectedCell.Skin == cell.Skin)
                    return;

                selectedCell.SetSelected(isSelected: false);
            }

            selectedCell = cell;
            selectedCell.SetSelected(isSelected: true);

            // informListener is false for selections made in code, such as SetHero and SelectSkin,
            // so only clicks reach the callback.
            if (informListener)
                skinSelectedCallback.TryInvoke(cell.Skin);
        }
    }
}
