/*
 * Shows the player's unlocked heroes as a scrollable list of pooled cells, sorted by their
 * definition's sorting order, and tracks at most one selected cell. SetHeroes returns the previous
 * cells to the pool and builds new ones. UpdateSelection then marks each cell selectable or not
 * from the slot's mana requirement, the main-slot state and any running quest. Clicks are only
 * forwarded through OnHeroClicked; the highlight changes only when a caller invokes Select or
 * Deselect. The layout group and size fitter stay disabled except inside RebuildLayout, which runs
 * on enable and after each refill.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;
using UnityUtilities.Pooling;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	
	public class QuestHeroSelectionWidget : AWidget
	{
		[SerializeField]
		private ScrollRectScroller scroller;

		[SerializeField]
		private float scrollDuration = 0.25f;

		[SerializeField]
		private QuestHeroCellRenderer heroListCellPrefab;

		[SerializeField]
		private ContentSizeFitter contentSizeFitter;

		[SerializeField]
		private LayoutGroup selectionListContainer;

		public Hero SelectedHero
		{
			get { return selectedCell != null ? selectedCell.Hero : null; }
		}

		public event Action<Hero> OnHeroClicked;

		private QuestHeroCellRenderer selectedCell;

		private List<QuestHeroCellRenderer> cells;

		private ComponentPool<QuestHeroCellRenderer> cellPool;

		protected override void InitializeWidget()
		{
			base.InitializeWidget();

			// 25 is only the starting capacity of the list and pool; both grow if more heroes are
			// shown.
			cells = new List<QuestHeroCellRenderer>(25);
			// Setting the pool's Parent to the layout container means cells taken from the pool
			// are placed in the list.
			cellPool = new ComponentPool<QuestHeroCellRenderer>(heroListCellPrefab, 25)
			{
				Parent = selectionListContainer.transform
			};
		}

		private void OnEnable()
		{
			RebuildLayout();
		}

		private void RebuildLayout()
		{
			selectionListContainer.enabled = true;
			contentSizeFitter.enabled = true;

			// The group and fitter are turned on only for this forced, immediate rebuild and then
			// turned off again, so cell positions and content size stay as computed here until the
			// next call.
			LayoutRebuilder.ForceRebuildLayoutImmediate(selectionListContainer.rectTransform());
			contentSizeFitter.enabled = false;
			selectionListContainer.enabled = false;
		}

		public void Clear()
		{
			foreach (QuestHeroCellRenderer cell in cells)
			{
				cell.ClearCell();
				cellPool.Pool(cell);
			}

			cells.Clear();
		}

		public void SetHeroes(List<Hero> heroes)
		{
			Clear();
			// Sorting a pooled copy leaves the caller's list in its original order; the copy goes
			// back to the pool once the cells are built.
			List<Hero> sortedHeroes = ListPool<Hero>.Get(heroes.Count);
			sortedHeroes.AddRange(heroes);
			sortedHeroes.Sort(SortHeroes);

			foreach (Hero hero in sortedHeroes)
			{
				// Locked heroes get no cell at all, so they cannot be selected or scrolled to.
				if (hero.IsLocked())
				{
					continue;
				}

				QuestHeroCellRenderer cell = cellPool.Get();
				cell.SetHero(hero);
				// The cell variable is declared inside the loop, so each callback is bound to its
				// own cell.
				cell.ClickCallback = () => OnCellClicked(cell);
				cells.Add(cell);
			}

			ListPool<Hero>.Pool(sortedHeroes);
			RebuildLayout();
		}

		public void UpdateSelection(ManaDefinition requiredManaType, bool isMainSlot, Hero mainHero)
		{
			foreach (QuestHeroCellRenderer cell in cells)
			{
				// A hero counts as on a quest only while its running quest reports the Running
				// state; a finished quest still attached does not block it.
				bool isOnQuest = cell.Hero.RunningQuest != null && cell.Hero.RunningQuest.GetState() == Assets._SuperSpellSaga.Scripts.Meta.Map.MapReward.ERewardStates.Running;

				// A cell is selectable only if it is not on a quest, has the required mana type
				// (or none is required), and, for a support slot, is not the main hero. For
				// example, with a support slot needing mana X, the main hero is greyed out even if
				// its spell tree has X.
				if ((isMainSlot || cell.Hero != mainHero) && !isOnQuest && (requiredManaType == null || cell.Hero.Definition.SpellTree.HasManaType(requiredManaType)))
				{
					cell.SetSelectable(true);
				}
				else
				{
					cell.SetSelectable(false);
				}

				cell.SetIsOnQuest(isOnQuest);
				cell.SetIsMainSlot(isMainSlot);
			}
		}

		public void ScrollToSelectedHero()
		{
			if (selectedCell != null)
			{
				scroller.ScrollTo(selectedCell.rectTransform(), ScrollParams.Create(scrollDuration, Ease.Linear, false));
			}
		}

		public void ScrollToFirstHero()
		{
			if (cells.Count > 0)
			{
				scroller.ScrollTo(cells[0].rectTransform(), ScrollParams.Create(scrollDuration, Ease.Linear, false));
			}
		}

		public void Select(Hero hero)
		{
			// Asking for the hero that is already selected does nothing; a hero with no cell
			// leaves the current selection unchanged.
			if (SelectedHero == hero)
			{
				return;
			}

			foreach (QuestHeroCellRenderer cell in cells)
			{
				if (cell.Hero == hero)
				{
					Select(cell);
					return;
				}
			}
		}

		private void Select(QuestHeroCellRenderer cell)
		{
			if (cell != selectedCell)
			{
				Deselect();
				selectedCell = cell;
				selectedCell.SetSelected(true);
			}
		}

		public void Deselect()
		{
			if (selectedCell != null)
			{
				selectedCell.SetSelected(false);
				selectedCell = null;
			}
		}

		private void OnCellClicked(QuestHeroCellRenderer cell)
		{
			OnHeroClicked.TryInvoke(cell.Hero);
		}

		private int SortHeroes(Hero x, Hero y)
		{
			// Ascending by SortingOrder; List.Sort is not stable, so heroes with equal order may
			// appear in any order.
			return ((int) x.Definition.SortingOrder).CompareTo((int) y.Definition.SortingOrder);
		}
	}
}
