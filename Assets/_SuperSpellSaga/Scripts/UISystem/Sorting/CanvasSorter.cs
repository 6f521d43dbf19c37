/*
 * Gives every ICanvasSortable under this canvas, inactive ones included, consecutive orders on the
 * canvas's layer, starting one above the canvas's own order. A pass runs in LateUpdate when the
 * sorter is marked dirty, and every frame in edit mode. For example, a canvas at order 10 with
 * three sortables gives them 11, 12 and 13, and SortingDepth becomes 13. With no sortables it
 * stays 10.
 */
using System.Collections.Generic;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Sorting
{
	[RequireComponent(typeof(Canvas))]
	[ExecuteInEditMode]
	public class CanvasSorter : MonoBehaviour
	{
		/// <summary>
		/// All sorters share this as a reusable buffer, which is cleared at the end of each pass.
		/// </summary>
		private static readonly List<ICanvasSortable> sortableContainer = new List<ICanvasSortable>(100);

		[SerializeField] private bool updateOnChildrenChange = true;

		private int sortingDepth;

		private bool isDirty;

		public bool UpdateOnChildrenChange
		{
			get => updateOnChildrenChange;
		    set
			{
				if (value != updateOnChildrenChange)
				{
					updateOnChildrenChange = value;

					MarkSortingAsDirty();
				}
			}
		}

		public int SortingDepth => sortingDepth;

		public void MarkSortingAsDirty()
		{
			isDirty = true;
		}

		public void ForceImmediateSorting()
		{
			// Runs a pass immediately but leaves isDirty set, so a pending LateUpdate pass still
			// follows.
			UpdateSorting();
		}

		[ExposeToEditor("Update", true, true, null)]
		[ContextMenu("Update")]
		private void UpdateSorting()
		{
			var canvas = GetComponent<Canvas>();
			var sortingLayerId = canvas.sortingLayerID;
			var sortingOrder = canvas.sortingOrder;

			GetComponentsInChildren(true, sortableContainer);

			var currentSortingOrder = sortingOrder + 1;
			foreach (var sortable in sortableContainer)
			{
				sortable.UpdateSorting(sortingLayerId, currentSortingOrder);
				currentSortingOrder++;
			}

			sortingDepth = currentSortingOrder - 1;

			sortableContainer.Clear();
		}

		private void Start()
		{
			MarkSortingAsDirty();
		}

		private void LateUpdate()
		{
			if (isDirty || !Application.isPlaying)
			{
				isDirty = false;

				UpdateSorting();
			}
		}
	}
}
