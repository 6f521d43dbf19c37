/*
 * Stacks cells in a single horizontal or vertical line using the padding, spacing and force-expand
 * settings of a HorizontalOrVerticalLayoutGroup on the same object, which is disabled so that it
 * never moves children itself. The content rect is pinned to its leading edge, left for a
 * horizontal list and top for a vertical one, and stretched across the other axis. Each layout
 * pass measures every cell through GetPreferredCellSize, whether or not it has a renderer, then
 * walks along the axis to assign centers and grows the content along that axis only.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Assets.GameToolBox.UnityUtilities.UI.Layout.Entities;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;

namespace Assets.GameToolBox.UnityUtilities.UI.Layout
{
	public class DynamicListLayout : DynamicLayout
	{
		/// <summary>
		/// Shared scratch list for GetComponents; it is emptied after each use so that results
		/// never carry over between calls.
		/// </summary>
		private static List<ILayoutElement> layoutElementContainer = new List<ILayoutElement>();

		private HorizontalOrVerticalLayoutGroup layoutGroup;
		/// <summary>
		/// 0 when the group is horizontal and 1 otherwise; it indexes Vector2 components, and
		/// invertedAxis is the cross axis.
		/// </summary>
		private int axis;
		private int invertedAxis;

		protected override void InitializeLayout()
		{
			base.InitializeLayout();

			layoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();
			axis = (layoutGroup is HorizontalLayoutGroup) ? 0 : 1;
			invertedAxis = (axis == 1) ? 0 : 1;

			// Horizontal gives pivot (0,0.5) and anchors from (0,0) to (0,1); vertical gives pivot
			// (0.5,1) and anchors from (0,1) to (1,1). Either way, the rect hangs from its leading
			// edge and fills the parent across.
			var pivot = Vector2.zero;
			pivot[invertedAxis] = 0.5f;
			pivot[axis] = (axis == 0) ? 0f : 1f;
			RectTransform.pivot = pivot;

			var anchoredMin = Vector2.zero;
			anchoredMin[axis] = (axis == 0) ? 0f : 1f;
			anchoredMin[invertedAxis] = 0;
			RectTransform.anchorMin = anchoredMin;

			var anchordMax = Vector2.zero;
			anchordMax[axis] = (axis == 0) ? 0f : 1f;
			anchordMax[invertedAxis] = 1;
			RectTransform.anchorMax = anchordMax;

			RectTransform.sizeDelta = Vector2.zero;

			layoutGroup.enabled = false;
		}

		protected override void PerformLayoutUpdate()
		{
			var contentSize = new Vector2();
			var childPos = new Vector2(0, 0);
			childPos[axis] += axis == 0 ? layoutGroup.padding.left : -layoutGroup.padding.top;

			var sizeOffset = new Vector2();
			// Horizontal lists advance rightward (+x) and vertical lists downward (-y).
			var alignmentOnAxis = (axis == 0) ? 1 : -1;
			sizeOffset[axis] = layoutGroup.spacing;

			var controlSize = this.RectTransform.rect.size;
			var forceExpandSize = ((axis == 0 && layoutGroup.childForceExpandHeight) || (axis == 1 && layoutGroup.childForceExpandWidth));

			for (var i = 0; i < CellModel.CellCount; i++)
			{
				var cell = CellModel.GetCell(i);
				var cellSize = GetPreferredCellSize(cell);

				// Each center is half a cell past the running position, and the next position adds
				// the other half plus spacing. Example: vertical, top padding 10, spacing 5,
				// heights 40 and 20. The centers are y=-30 and y=-65, and the content height is 65
				// plus the vertical padding.
				var childCenter = childPos;
				// If using childForceExpand, use the full width/height and adjust the center based on padding
				if (forceExpandSize)
				{
					var topOrLeftPadding = 0f;
					var bottomOrRightPadding = 0f;
					if (invertedAxis == 0)
					{
						topOrLeftPadding = layoutGroup.padding.left;
						bottomOrRightPadding = layoutGroup.padding.right;
					}
					else
					{
						topOrLeftPadding = layoutGroup.padding.bottom;
						bottomOrRightPadding = layoutGroup.padding.top;
					}
					// When forced to expand, the cell takes the full cross size of the rect minus
					// both paddings, and its center moves by half the difference between those
					// paddings.
					cellSize[invertedAxis] = controlSize[invertedAxis] - topOrLeftPadding - bottomOrRightPadding;
					childCenter[invertedAxis] += (topOrLeftPadding - bottomOrRightPadding) / 2f;
				}

				contentSize[axis] += cellSize[axis];
				contentSize[invertedAxis] = Mathf.Max(contentSize[invertedAxis], cellSize[invertedAxis]);

				var halfSize = cellSize[axis] / 2;
				childCenter[axis] += halfSize * alignmentOnAxis;

				cell.Rect.size = cellSize;
				cell.Rect.center = childCenter;

				childPos = childCenter + sizeOffset * alignmentOnAxis;
				childPos[axis] += halfSize * alignmentOnAxis;
				// The cross-axis shift belongs only to the current cell, so the running position
				// goes back to the axis line.
				childPos[invertedAxis] = 0;
			}

			if (CellModel.CellCount > 0)
			{
				if (CellModel.CellCount > 1)
				{
					contentSize[axis] += (CellModel.CellCount - 1) * layoutGroup.spacing;
				}
				contentSize.x += layoutGroup.padding.horizontal;
				contentSize.y += layoutGroup.padding.vertical;
			}

			var total = contentSize;
			// Only the main-axis length is set; a zero cross size lets the stretched anchors give
			// the full parent width or height.
			total[invertedAxis] = 0;
			RectTransform.sizeDelta = total;
		}

		protected override void SetupRenderer(Cell cell)
		{
			RectTransform	rectTransform = cell.Renderer.RectTransform;

			rectTransform.pivot = new Vector2(0.5f, 0.5f);
			var anchor = new Vector2(0.5f, 0.5f);
			// The anchor sits on the leading edge along the axis and in the middle across it,
			// which matches the origin used for the centers in PerformLayoutUpdate.
			anchor[axis] = (axis == 0) ? 0 : 1;
			rectTransform.anchorMax = anchor;
			rectTransform.anchorMin = anchor;

			rectTransform.anchoredPosition = cell.Rect.center;
			rectTransform.sizeDelta = cell.Rect.size;
		}

		/// <summary>
		/// Measures a cell using its live renderer or, when there is none, the prefab the factory
		/// would use, so hidden cells can still be measured. An ICellSizeProvider decides the size
		/// outright. Otherwise, for each dimension, the rect size is replaced by the positive
		/// preferred value from the layout element with the highest priority; on a tie, the first
		/// one found wins.
		/// </summary>
		private Vector2 GetPreferredCellSize(Cell cell)
		{
			DynamicCellRenderer renderer = cell.Renderer;
			if(renderer == null)
			{
				renderer = cellFactory.GetCellPrefab(cell.Data);
			}

			ICellSizeProvider sizeProvider = renderer.GetComponent<ICellSizeProvider>();
			if(sizeProvider != null)
			{
				return sizeProvider.GetCellSize(cell.Data);
			}

			Vector2 preferredSize = renderer.GetComponent<RectTransform>().rect.size;
			
			// Check any layout elements on the root object
			renderer.GetComponents(layoutElementContainer);

			// Apply the layout element with the greatest priority
			int preferredWidth = int.MinValue;
			int preferredHeight = int.MinValue;
			foreach(ILayoutElement element in layoutElementContainer)
			{
				if(element.preferredWidth > 0 && element.layoutPriority > preferredWidth)
				{
					preferredSize.x = element.preferredWidth;
					preferredWidth = element.layoutPriority;
				}

				if(element.preferredHeight > 0 && element.layoutPriority > preferredHeight)
				{
					preferredSize.y = element.preferredHeight;
					preferredHeight = element.layoutPriority;
				}
			}
			layoutElementContainer.Clear();
			
			return preferredSize;
		}
	}
}
