/*
 * Base for layouts that virtualize a list of data items: cell positions and sizes are computed for
 * every item, but a renderer exists only for cells near the viewport. A CellModel holds the cells
 * and calls UpdateLayout after structural changes. UpdateLayout asks the subclass to fill every
 * cell's Rect in the layout's local space, then UpdateVisibility takes renderers from the factory
 * or hands them back based on overlap with the viewport. Initialize must run before the model is
 * used; Awake does this, but it can also be called earlier.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets.GameToolBox.UnityUtilities.UI.Layout.CellFactories;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Entities;

namespace Assets.GameToolBox.UnityUtilities.UI.Layout
{
	public abstract class DynamicLayout : MonoBehaviour
	{
		public DynamicCellFactory CellFactory => cellFactory;
		public CellModel CellModel
		{
			get;
			private set;
		}
		public RectTransform RectTransform
		{
			get;
			private set;
		}

		[SerializeField] protected DynamicCellFactory cellFactory = null;

		[Tooltip("Optional, used to determine wether a cell is visible")]
		[SerializeField] protected RectTransform viewport = null;

		[Tooltip("The additional offset before a cell is hidden")]
		[SerializeField] protected RectOffset cullTolerance = null;

		protected abstract void PerformLayoutUpdate();
		protected abstract void SetupRenderer(Cell cell);

		protected virtual void Awake()
		{
			Initialize();
		}

		/// <summary>
		/// Repeated calls do nothing because the model is created only once; InitializeLayout
		/// therefore runs at most once per component.
		/// </summary>
		public void Initialize()
		{
			if (CellModel == null)
			{
				CellModel = new CellModel(this);

				RectTransform = (RectTransform)this.transform;

				InitializeLayout();
			}
		}

		protected virtual void InitializeLayout()
		{
		}

		public void UpdateLayout()
		{
			// With no cells, the content size and renderers are left as they are; clearing the
			// model has already handed its renderers back.
			if (CellModel.CellCount == 0)
				return;

			PerformLayoutUpdate();
			UpdateVisibility();
		}

		public void UpdateVisibility()
		{
			// Without a viewport, every cell counts as visible, so each one gets a renderer.
			if(viewport == null)
			{
				for (int i = 0; i < CellModel.CellCount; ++i)
				{
					UpdateCellVisibility(CellModel.GetCell(i), true);
				}
			}
			else
			{
				Rect viewportRect = GetWorldRect(viewport);

				for (int i = 0; i < CellModel.CellCount; ++i)
				{
					Cell cell = CellModel.GetCell(i);
					// The hit box is the cell size grown by the tolerance's left+right and
					// top+bottom sums, converted to world scale so it can be compared with the
					// viewport's world rect.
					Vector2 cullTolerance = cell.Rect.size;
					cullTolerance += new Vector2(this.cullTolerance.horizontal, this.cullTolerance.vertical);
					cullTolerance = RectTransform.TransformVector(cullTolerance);

					Vector2 worldPosition = RectTransform.TransformPoint(cell.Rect.center);
					Rect hitBox = new Rect()
					{
						size = cullTolerance,
						center = worldPosition
					};

					bool isCellVisible = hitBox.Overlaps(viewportRect);
					UpdateCellVisibility(cell, isCellVisible);
				}
			}
		}

		/// <summary>
		/// Returns the index of the rendered cell whose center lies nearest the viewport's
		/// position, or -1 when there is no viewport, no cell, or no cell with a renderer; ties
		/// keep the lower index.
		/// </summary>
		public int GetFocusedCellIndex()
		{
			if (viewport == null || CellModel.CellCount == 0)
				return -1;

			Vector2 viewportWorldPosition = viewport.position;

			Rect layoutRect = RectTransform.rect;
			layoutRect.center = RectTransform.position;

			float closestDistance = float.MaxValue;
			int closesToViewport = -1;

			for (int i = 0; i < CellModel.CellCount; ++i)
			{
				Cell cell = CellModel.GetCell(i);

				if (cell.Renderer != null)
				{
					float distance = Vector2.Distance(layoutRect.center + cell.Rect.center, viewportWorldPosition);
					if (distance < closestDistance)
					{
						closestDistance = distance;
						closesToViewport = i;
					}
				}
			}

			return closesToViewport;
		}

		/// <summary>
		/// A newly visible cell gets a renderer that is initialized, parented without keeping its
		/// world position, anchored by the subclass and only then given data. Every visible cell
		/// then has its position and size refreshed, and a hidden cell's renderer is released and
		/// returned to the factory.
		/// </summary>
		private void UpdateCellVisibility(Cell cell, bool isVisible)
		{
			if (isVisible)
			{
				if(cell.Renderer == null)
				{
					cell.Renderer = CellFactory.CreateCell(cell.Data);
					cell.Renderer.Initialize();
					cell.Renderer.transform.SetParent(RectTransform, false);

					SetupRenderer(cell);
				
					cell.Renderer.SetData(cell.Data);
				}

				cell.Renderer.RectTransform.anchoredPosition = cell.Rect.center;

				cell.Renderer.RectTransform.sizeDelta = cell.Rect.size;
			}
			else if(cell.Renderer != null)
			{
				cell.Renderer.ReleaseData();
				cellFactory.ReleaseCell(cell.Renderer);
				cell.Renderer = null;
			}
		}

		/// <summary>
		/// One four-corner buffer is reused by every GetWorldRect call instead of allocating an
		/// array each time.
		/// </summary>
		private static readonly Vector3[] worldCorners = new Vector3[4];
		private static Rect GetWorldRect(RectTransform target)
		{
			target.GetWorldCorners(worldCorners);

			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so indices 0
			// and 2 are the min and max corners.
			Vector2 min = worldCorners[0];
			Vector2 max = worldCorners[2];

			return new Rect(min, max - min);
		}
	}
}
