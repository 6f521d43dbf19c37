/*
 * Base widget that shows T items through a DynamicLayout and keeps its own listEntries next to the
 * layout's cell model, so data and predicates can be mapped to cell indexes. Subclasses choose the
 * renderer type U. InitializeWidget registers factory callbacks so subclasses get
 * OnRendererCreated and OnRendererReleased. InitializeWidget must run before the other methods
 * because it creates listEntries.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.UnityUtilities.UI.Layout;
using Assets.GameToolBox.UnityUtilities.UI.Layout.CellFactories;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
	public abstract class DynamicListWidget<T, U> : AWidget
		where U : DynamicCellRenderer<T> where T : class
	{
		[SerializeField] protected DynamicLayout layout;
		[SerializeField] private DynamicListScroller scroller;
		
		public DynamicListScroller Scroller => scroller;

		protected List<T> listEntries { get; private set; }

		protected override void InitializeWidget()
		{
			base.InitializeWidget();

			listEntries = new List<T>();

			var factory = layout.CellFactory;
			factory.SetCreationCallback<U>(OnRendererCreated);
			factory.SetReleaseCallback<U>(OnRendererReleased);
		}

		public void AddCell(T data)
		{
			listEntries.Add(data);
			layout.CellModel.AddCell(data);
		}

		public void UpdateList()
		{
			layout.CellModel.UpdateCells();
		}

		public void UpdateCell(int index)
		{
			layout.CellModel.UpdateCell(index);
		}

		public void UpdateCell(T data)
		{
			// IndexOf gives -1 for data not in the list, and that value is passed to UpdateCell
			// unchanged.
			layout.CellModel.UpdateCell(listEntries.IndexOf(data));
		}

		public void UpdateCell(Predicate<T> selector)
		{
			var index = listEntries.FindIndex(selector);
			layout.CellModel.UpdateCell(index);
		}

		public virtual void SetEntries(IEnumerable<T> list)
		{
			listEntries.Clear();
			listEntries.AddRange(list);

			layout.CellModel.SetCells(listEntries);
		}

		public void Clear()
		{
			listEntries.Clear();
			layout.CellModel.ClearCells();
		}

		protected virtual void OnRendererCreated(U renderer)
		{
			
		}

		protected virtual void OnRendererReleased(U renderer)
		{
			
		}
	}
}
