/*
 * Scrolls a ScrollRect to a DynamicLayout cell chosen by index, by typed predicate or by data. It
 * turns the cell's world rectangle position into a normalized position for the ScrollRectScroller
 * on the same object. It also listens to the ScrollRect's value changes and asks the layout to
 * recompute visible cells on every scroll step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets.GameToolBox.UnityUtilities.UI.Layout;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
	[RequireComponent(typeof(ScrollRect))]
	public class DynamicListScroller : MonoBehaviour
	{
		//PUBLIC

		public ScrollRect ScrollRect
		{
			get => scroller.ScrollRect;
		}

		public void ScrollToIndex(int index, ScrollParams scrollParams)
		{
			var rect = layout.CellModel.GetWorldCellRect(index);

			scroller.ScrollTo(scroller.WorldToNormalized(rect.position), scrollParams);
		}

		public void ScrollToPosition(Vector2 normalizedPosition, ScrollParams scrollParams)
		{
			scroller.ScrollTo(normalizedPosition, scrollParams);
		}

		public void ScrollToTarget<T>(Predicate<T> selector, ScrollParams scrollParams)
		{
			// Cell data not of type T never matches. A miss gives a negative index, and then no
			// scrolling happens.
			var index = layout.CellModel.FindCellIndex(data =>
			{
				if (data is T castedData)
				{
					return selector(castedData);
				}

				return false;
			});

			if (index >= 0)
			{
				ScrollToIndex(index, scrollParams);
			}
		}

		public void ScrollToData<T>(T data, ScrollParams scrollParams)
		{
			var index = layout.CellModel.GetCellIndex(data);
			if (index >= 0)
			{
				var rect = layout.CellModel.GetWorldCellRect(index);

				scroller.ScrollTo(scroller.WorldToNormalized(rect.position), scrollParams);
			}
		}

		//INTERNAL

		private void Awake()
		{
			var scrollRect = GetComponent<ScrollRect>();
			// This listener is removed in OnDestroy, where the check skips a ScrollRect that was
			// already destroyed.
			scrollRect.onValueChanged.AddListener(OnScroll);
		}

		protected void OnDestroy()
		{
			var scrollRect = GetComponent<ScrollRect>();
			if (scrollRect)
			{
				scrollRect.onValueChanged.RemoveListener(OnScroll);
			}
		}

		//STATE
		[SerializeField] private DynamicLayout layout;

		//INTERNAL

		private ScrollRectScroller _scroller;

		private ScrollRectScroller scroller
		{
			get
			{
				if (_scroller == null)
				{
					// Looked up on first use and cached for later calls.
					_scroller = this.RequireComponent<ScrollRectScroller>();
				}

				return _scroller;
			}
		}

		private void OnScroll(Vector2 delta)
		{
			layout.UpdateVisibility();
		}
	}
}
