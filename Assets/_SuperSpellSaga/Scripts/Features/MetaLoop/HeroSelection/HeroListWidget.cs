/*
 * Owns the hero cells inside a layouter and keeps them in step with a hero list. SetHeroes
 * rebuilds every cell when the hero count changes and otherwise only refreshes the existing cells.
 * BuildList destroys old cells, sorts a copy of the heroes, spawns a cell per hero wired to this
 * widget, moves the preview cells to the end, then rebuilds layout once. The scroll methods locate
 * a cell by its hero and scroll to it. Cell events are forwarded to Delegate, with a cell's select
 * mapped to OnActivateHero.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.UI.impl;
using DG.Tweening;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection
{
    /// <summary>
    /// Builds the hero cells and forwards cell events to its own Delegate. Delegate must be set
    /// before any cell button is pressed, since the forwarding calls do not check it for null.
    /// </summary>
    public class HeroListWidget : AWidget, HeroListCellRenderer.IDelegate
    {
        public interface IDelegate
        {
            void OnShowSpellTree(Hero hero);
            
            void OnShowSkins(Hero hero);
            
            void OnActivateHero(Hero hero);
        }
        
        [SerializeField]
        private HeroListCellRenderer heroCellPrefab;

        [SerializeField]
        private Transform[] previewCells;

        [SerializeField]
        private ScrollRectScroller scroller;

        [SerializeField]
        private UILayouter listLayouter;

        public event Action<Hero> HeroSelectedEvent;

        /// <summary>
        /// Every explicit IDelegate method below dereferences this directly.
        /// </summary>
        public IDelegate Delegate { get; set; }

        /// <summary>
        /// Null until the first BuildList. UpdateList checks for that, but both ScrollTo methods
        /// call Find on it directly, so SetHeroes must come first.
        /// </summary>
        private List<HeroListCellRenderer> cells;

        //--------------------------------------------------------------------------
        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // Automatic layouting is turned off so that layout is rebuilt once, explicitly, after
            // all cells are added in BuildList.
            listLayouter.DisableAutoLayouting();
        }

        //--------------------------------------------------------------------------
        public void ScrollToHero(Hero hero, float duration = 0.0f)
        {
            // Matches the cell whose bound hero equals the argument. If none matches, nothing
            // scrolls.
            var cell = cells.Find(renderer => renderer.CellData == hero);
            if (cell != null)
            {
                scroller.ScrollTo(
					cell.rectTransform(),
					ScrollParams.Create(duration, Ease.Linear));
            }
        }
        
        //--------------------------------------------------------------------------
        public void ScrollToActiveHero(float duration = 0.0f)
        {
            // Picks the first cell in sorted order whose hero is active. With no active hero,
            // nothing scrolls.
            var cell = cells.Find(renderer => renderer.CellData.IsActive);
            if (cell != null)
            { 
                scroller.ScrollTo(
					cell.rectTransform(),
					ScrollParams.Create(duration, Ease.Linear));
            }
        }
        
        //--------------------------------------------------------------------------
        public void SetHeroes(List<Hero> heroes)
        {
            // For example, 5 cells and 6 heroes trigger a rebuild. With 5 heroes the passed list
            // is not rebound: each cell refreshes the Hero it already holds.
            if (cells == null || heroes.Count != cells.Count)
            {
                BuildList(heroes);
            }
            else
            {
                foreach (var cell in cells)
                {
                    cell.OnDataUpdated();
                }
            }
        }

        //--------------------------------------------------------------------------
        private void BuildList(List<Hero> heroes)
        {
            var size = heroes.Count;
            if (cells != null)
            {
                foreach (var oldCell in cells)
                {
                    // Unity's Destroy takes effect only later in the frame, so the cell is
                    // detached first to keep it out of the layout rebuilt below.
                    oldCell.transform.SetParent(null, false);
                    Destroy(oldCell.gameObject);
                }
            }
            cells = new List<HeroListCellRenderer>(size);

            // Sorts a copy, so the caller's list order is unchanged. Cells follow the definitions'
            // SortingOrder.
            var sortedHeroes = new List<Hero>(heroes);
            sortedHeroes.Sort(SortHeroes);
            
            foreach (var hero in sortedHeroes)
            {
                var cell = Instantiate(heroCellPrefab, listLayouter.transform, false);
                cell.OnCreated();
                // The delegate is set before the data, so the cell's buttons can forward events as
                // soon as it is bound.
                cell.SetDelegate(this);
                cell.SetCellData(hero);
                cells.Add(cell);
            }
            
            // Preview cells are moved behind the real hero cells on every build so they always
            // come last.
            foreach (var transform in previewCells)
            {
                transform.SetAsLastSibling();
            }
            
            // The single explicit layout pass that InitializeWidget's disabled auto layouting
            // depends on.
            listLayouter.RebuildLayout(true);
        }

        //--------------------------------------------------------------------------
        public void UpdateList()
        {
            if (cells != null)
            {
                foreach (var cell in cells)
                {
                    cell.OnDataUpdated();
                }
            }
        }

        //--------------------------------------------------------------------------
        private int SortHeroes(Hero x, Hero y)
        {
            // Ascending SortingOrder, compared as int. For example, orders 2 and 1 place the
            // second hero first. List.Sort is not stable, so heroes with equal orders may appear
            // in any order.
            return ((int) x.Definition.SortingOrder).CompareTo(
                (int) y.Definition.SortingOrder);
        }

        public void SetScrollable(bool isScrollable)
        {
            scroller.SetScrollable(isScrollable, false);
        }
        
        
        //--------------------------------------------------------------------------
        void HeroListCellRenderer.IDelegate.OnSelect(Hero hero)
        {
            // The cell's select press becomes an activation request for the owner.
            Delegate.OnActivateHero(hero);
        }
        
        //--------------------------------------------------------------------------
        void HeroListCellRenderer.IDelegate.OnShowSpellTree(Hero hero)
        {
            Delegate.OnShowSpellTree(hero);
        }
        
        //------------------------------------------------------------------------------
        void HeroListCellRenderer.IDelegate.OnShowSkins(Hero hero)
        {
            // Passed on unchanged, like OnShowSpellTree above.
            Delegate.OnShowSkins(hero);
        }
    }
}
