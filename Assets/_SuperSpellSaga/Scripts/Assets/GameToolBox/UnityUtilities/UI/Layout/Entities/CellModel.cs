/*
 * Keeps the ordered list of cells (data item, layout Rect, optional renderer) for one
 * DynamicLayout. Adding, inserting, removing and clearing cells all call the owner's UpdateLayout
 * so that positions and renderers follow the change. Removal first releases any renderer and
 * returns it to the owner's factory. Data replacement and update calls only notify existing
 * renderers and do not trigger a layout pass. Lookups by index return null, an empty Rect or false
 * when the index is out of range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.UI.Layout.Entities
{
	public class CellModel
	{
		private readonly DynamicLayout owner;
		private readonly List<Cell>	cells;

		public int CellCount => cells.Count;

		public Cell GetCell(int index)
		{
			return IsValidCellIndex(index) ? cells[index] : null;
		}

		public CellModel(DynamicLayout owner)
		{
			this.owner = owner;
			this.cells = new List<Cell>();
		}

		public void AddCell(object data)
		{
			InsertCell(cells.Count, data);
		}

		public void InsertCell(int index, object data)
		{
			// An out-of-range index is clamped rather than rejected: with 4 cells, -3 inserts at
			// the front and 99 appends.
			index = Mathf.Clamp(index, 0, cells.Count);

			Cell cell = new Cell()
			{
				Data = data
			};

			cells.Insert(index, cell);

			owner.UpdateLayout();
		}

		/// <summary>
		/// The list is rebuilt one item at a time, and each AddCell already lays out again, so a
		/// layout pass runs for every item and once more at the end.
		/// </summary>
		public void SetCells(IEnumerable<object> data)
		{
			ClearCells();

			foreach (object d in data)
				AddCell(d);

			owner.UpdateLayout();
		}

		/// <summary>
		/// Removes every cell whose data is the same object reference, not just the first. The loop
		/// runs backwards so that RemoveAt does not shift cells that are still to be checked.
		/// </summary>
		public void RemoveCell(object data)
		{
			bool didRemove = false;

			for (int i = cells.Count - 1; i >= 0; --i)
			{
				Cell model = cells[i];
				if (model.Data == data)
				{
					PrepareCellForRemove(model);

					cells.RemoveAt(i);
					didRemove = true;
				}
			}

			if (didRemove)
			{
				owner.UpdateLayout();
			}
		}

		private void PrepareCellForRemove(Cell cell)
		{
			if (cell.Renderer != null)
			{
				cell.Renderer.ReleaseData();
				owner.CellFactory.ReleaseCell(cell.Renderer);
			}
		}

		public void ClearCells()
		{
			if(cells.Count > 0)
			{
				foreach(Cell model in cells)
				{
					PrepareCellForRemove(model);
				}

				cells.Clear();
				owner.UpdateLayout();
			}
		}

		/// <summary>
		/// Swaps in new data without a layout pass, so a size change shows only at the next
		/// UpdateLayout.
		/// </summary>
		public void ReplaceCellData(int index, object data)
		{
			if(IsValidCellIndex(index))
			{
				Cell cell = cells[index];
				cell.Data = data;

				if (cell.Renderer != null)
				{
					cell.Renderer.SetData(data);
				}
			}
		}

		public void UpdateCell(int index)
		{
			if (IsValidCellIndex(index))
			{
				Cell cell = cells[index];
				if (cell.Renderer != null)
				{
					cell.Renderer.UpdateData();
				}
			}
		}

		public void UpdateCells()
		{
			foreach(Cell cell in cells)
			{
				if(cell.Renderer != null)
				{
					cell.Renderer.UpdateData();
				}
			}
		}

		/// <summary>
		/// A cell counts as visible exactly when it currently holds a renderer, which
		/// UpdateVisibility decides.
		/// </summary>
		public bool IsCellVisible(int index)
		{
			Cell cellModel = GetCell(index);

			return cellModel != null ? cellModel.Renderer != null : false;
		}

		public bool IsLastCellVisible()
		{
			// An empty model reports true.
			return CellCount == 0 || IsCellVisible(CellCount - 1);
		}

		public Rect GetCellRect(int index)
		{
			return IsValidCellIndex(index) ? cells[index].Rect : new Rect();
		}

		/// <summary>
		/// Only the position is transformed to world space; the size stays in local units.
		/// </summary>
		public Rect GetWorldCellRect(int index)
		{
			Rect rect = GetCellRect(index);

			rect.position = this.owner.RectTransform.TransformPoint(rect.position);

			return rect;
		}

		public int GetCellIndex(object data)
		{
			for(int i = 0; i < cells.Count; ++i)
			{
				if (cells[i].Data == data)
					return i;
			}

			return -1;
		}

		public int FindCellIndex(Predicate<object> predicate)
		{
			for (int i = 0; i < cells.Count; ++i)
			{
				Cell model = cells[i];
				if(predicate(model.Data))
				{
					return i;
				}
			}

			return -1;
		}

		public bool IsValidCellIndex(int index)
		{
			return (index >= 0 && index < cells.Count);
		}
	}
}
