/*
 * Lays cells out on a fixed grid using the settings of a GridLayoutGroup on the same object,
 * without letting that component run. InitializeLayout disables the group, so it serves only as a
 * source of cell size, spacing, padding, constraint, start axis and start corner. On each layout
 * pass, the column and row counts are derived from the cell count. The content rect is then sized
 * to fit them, and each cell's Rect gets a center measured from the middle of the content.
 * Renderers are centre-anchored so that the base class can place them with these centers.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Entities;

namespace Assets.GameToolBox.UnityUtilities.UI.Layout
{
	public class DynamicGridLayout : DynamicLayout
	{
		private GridLayoutGroup layoutGroup;

		protected override void InitializeLayout()
		{
			base.InitializeLayout();

			// The grid group is only read from here on; disabling it keeps it from moving the
			// children that the base class positions.
			layoutGroup = GetComponent<GridLayoutGroup>();
			layoutGroup.enabled = false;
		}

		protected override void PerformLayoutUpdate()
		{
			// The base class skips this pass when there are no cells, so the counts below are at
			// least one.
			GetColumnsAndRows(CellModel.CellCount, out int columns, out int rows);

			Vector2 contentSize	= GetContentSize(columns, rows);
			Vector2 contentPivot = GetContentPivot(contentSize);
			Vector2 cellOffset = GetCellOffset();

			RectTransform.sizeDelta = contentSize;

			Vector2 cellSize = layoutGroup.cellSize;

			for(int i = 0; i < CellModel.CellCount; ++i)
			{
				Cell cell = CellModel.GetCell(i);
				GetCellRowAndColumn(i, columns, rows, out int cellColumn, out int cellRow);
				
				cell.Rect.size = cellSize;

				// Column steps add to x and row steps subtract from y, so row 0 is the top row;
				// the corner cases in GetCellRowAndColumn flip indices rather than signs.
				Vector2 cellCenter = new Vector2(cellColumn * cellOffset.x, cellRow * cellOffset.y);
				
				// Example: with cell size (100,50), spacing (4,4), 10 left/right and 5 top/bottom
				// padding, and two columns in one row, the content is (224,60) and the pivot is
				// (-52,0). The two centers then land at (-52,0) and (52,0), symmetric about the
				// content's middle.
				cell.Rect.center = cellCenter + contentPivot;
			}
		}

		/// <summary>
		/// Anchoring and pivoting renderers at the parent's center makes anchoredPosition equal to
		/// the centers computed in PerformLayoutUpdate.
		/// </summary>
		protected override void SetupRenderer(Cell cell)
		{
			RectTransform	rectTransform = cell.Renderer.RectTransform;

			rectTransform.pivot = new Vector2(0.5f, 0.5f);

			rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			rectTransform.anchorMax = new Vector2(0.5f, 0.5f);

			rectTransform.offsetMin = Vector2.zero;
			rectTransform.offsetMax = Vector2.zero;

			rectTransform.sizeDelta = cell.Rect.size;
		}

		/// <summary>
		/// Adds padding and one cell size per column or row, then spacing only between neighbours.
		/// For example, 3 columns of 100 with spacing 4 and padding 20 give a width of
		/// 20+300+8=328.
		/// </summary>
		private Vector2 GetContentSize(int columns, int rows)
		{
			Vector2 contentSize = Vector2.zero;

			contentSize.x = layoutGroup.padding.horizontal + columns * layoutGroup.cellSize.x;
			contentSize.y = layoutGroup.padding.vertical + rows * layoutGroup.cellSize.y;

			if (columns > 0)
				contentSize.x += (columns - 1) * layoutGroup.spacing.x;

			if (rows > 0)
				contentSize.y += (rows - 1) * layoutGroup.spacing.y;

			return contentSize;
		}

		private Vector2 GetCellOffset()
		{
			Vector2 cellOffset = Vector2.zero;

			cellOffset.x = layoutGroup.cellSize.x + layoutGroup.spacing.x;
			cellOffset.y = layoutGroup.cellSize.y + layoutGroup.spacing.y;

			switch (layoutGroup.childAlignment)
			{
				case TextAnchor.UpperLeft:
				case TextAnchor.UpperCenter:
				case TextAnchor.UpperRight:
				default:
					// Rows step downward along negative y with every alignment, because the first
					// cell is placed at the top.
					cellOffset.y *= -1;
					break;
			}

			return cellOffset;
		}

		/// <summary>
		/// Maps a fill-order index to grid coordinates, with row 0 at the top and column 0 at the
		/// left. Horizontal start fills a row before moving down, and vertical start fills a column
		/// before moving across. A right or lower start corner mirrors the column or row. Example:
		/// horizontal, UpperRight, 3 columns, index 4 gives row 1 and column 3-1-1=1. Unknown enum
		/// values put the cell at (0,0).
		/// </summary>
		private void GetCellRowAndColumn(int cellIndex, int totalColumns, int totalRows, out int cellColumn, out int cellRow)
		{
			switch(layoutGroup.startAxis)
			{
				case GridLayoutGroup.Axis.Horizontal:
				{
					switch(layoutGroup.startCorner)
					{ 
						case GridLayoutGroup.Corner.UpperLeft:
							cellRow = Mathf.FloorToInt(cellIndex / (float) totalColumns);
							cellColumn = cellIndex % totalColumns;
							break;
						case GridLayoutGroup.Corner.UpperRight:
							cellRow = Mathf.FloorToInt(cellIndex / (float)totalColumns);
							cellColumn = totalColumns - cellIndex % totalColumns - 1;
							break;
						case GridLayoutGroup.Corner.LowerLeft:
							cellRow = totalRows - Mathf.FloorToInt(cellIndex / (float)totalColumns) - 1;
							cellColumn = cellIndex % totalColumns;
							break;
						case GridLayoutGroup.Corner.LowerRight:
							cellRow = totalRows - Mathf.FloorToInt(cellIndex / (float)totalColumns) - 1;
							cellColumn = totalColumns - cellIndex % totalColumns - 1;
							break;
						default:
							cellRow = 0;
							cellColumn = 0;
							break;
					}
					break;
				}
				case GridLayoutGroup.Axis.Vertical:
				{
					switch (layoutGroup.startCorner)
					{
						case GridLayoutGroup.Corner.UpperLeft:
							cellColumn = Mathf.FloorToInt(cellIndex / (float)totalRows);
							cellRow = cellIndex % totalRows;
							break;
						case GridLayoutGroup.Corner.UpperRight:
							cellColumn = totalColumns - Mathf.FloorToInt(cellIndex / (float)totalRows) - 1;
							cellRow = cellIndex % totalRows;
							break;
						case GridLayoutGroup.Corner.LowerLeft:
							cellColumn = Mathf.FloorToInt(cellIndex / (float)totalRows);
							cellRow = totalRows - cellIndex % totalRows - 1;
							break;
						case GridLayoutGroup.Corner.LowerRight:
							cellColumn = totalColumns - Mathf.FloorToInt(cellIndex / (float)totalRows) - 1;
							cellRow = totalRows - cellIndex % totalRows - 1;
							break;
						default:
							cellColumn = 0;
							cellRow = 0;
							break;
					}
					break;
				}
				default:
				{
					cellRow = 0;
					cellColumn = 0;
					break;
				}
			}
		}


		/// <summary>
		/// Returns the center of the first cell relative to the content's middle: half a cell in
		/// from the top-left padding corner, then shifted by half the content size with y flipped,
		/// since y grows upward.
		/// </summary>
		private Vector2 GetContentPivot(Vector2 contentSize)
		{
			Vector2 cellHalfSize = layoutGroup.cellSize * 0.5f;
			Vector2 firstChildPivot = new Vector2(layoutGroup.padding.left + cellHalfSize.x, -layoutGroup.padding.top - cellHalfSize.y);

			return firstChildPivot - new Vector2(contentSize.x, -contentSize.y) * 0.5f;
		}

		/// <summary>
		/// Example: FixedColumnCount 3 with 7 cells gives 3 columns and ceil(7/3)=3 rows, while 2
		/// cells give 2 columns and 1 row. Flexible puts every cell in one row or one column,
		/// chosen by start axis.
		/// </summary>
		private void GetColumnsAndRows(int cellCount, out int columns, out int rows)
		{
			switch(layoutGroup.constraint)
			{
				case GridLayoutGroup.Constraint.FixedColumnCount:
					columns = Mathf.Min(cellCount, layoutGroup.constraintCount);
					if(cellCount > columns)
						rows = Mathf.CeilToInt(CellModel.CellCount / (float)columns);
					else
						rows = 1;

					break;
				case GridLayoutGroup.Constraint.FixedRowCount:
					rows = Mathf.Min(cellCount, layoutGroup.constraintCount);
					if (cellCount > rows)
						columns = Mathf.CeilToInt(CellModel.CellCount / (float)rows);
					else
						columns = 1;

					break;
				default:
					switch(layoutGroup.startAxis)
					{
						case GridLayoutGroup.Axis.Horizontal:
							columns = cellCount;
							rows = 1;
							break;
						default:
							rows = cellCount;
							columns = 1;
							break;
					}

					break;
			}
		}
	}
}
