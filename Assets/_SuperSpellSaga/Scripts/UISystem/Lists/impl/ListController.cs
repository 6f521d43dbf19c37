/*
 * Keeps cell renderers in step with an IListModel, so renderer i shows model element i. Attaching
 * a model subscribes to ModelModifiedEvent and builds one renderer per existing element through
 * the cell factory. Later events insert, release or refresh the single renderer at the event's
 * index. Swapping models or disposing detaches from the model and returns every renderer to the
 * factory.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.api;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
	public class ListController<T> : IDisposable
	{
		//PUBLIC

		public IListModel<T> ListModel { get; private set; }

		public List<ListCellRenderer<T>> Renderers
		{
			// Returns the internal list itself, so editing it breaks index alignment with the
			// model.
			get => renderers;
		}

		public ListController(IListCellFactory<T> cellFactory)
		{
			renderers = new List<ListCellRenderer<T>>();
			SetCellFactory(cellFactory);
		}

		public ListController(IListCellFactory<T> cellFactory, IListModel<T> listModel) : this(cellFactory)
		{
			SetListModel(listModel);
		}

		public void Dispose()
		{
			if (ListModel != null)
			{
				ListModel.ModelModifiedEvent -= OnListModelModified;
			}

			ReleaseAllRenderers();
		}

		public void SetCellFactory(IListCellFactory<T> cellFactory)
		{
			if (cellFactory == null)
			{
				// A factory is required because every build, add and release goes through it.
				throw new ArgumentNullException(nameof(cellFactory));
			}

			this.cellFactory = cellFactory;
		}

		public void SetListModel(IListModel<T> listModel)
		{
			// Passing the current model again does nothing, and passing null only detaches the old
			// model.
			if (listModel != ListModel)
			{
				if (ListModel != null)
				{
					ListModel.ModelModifiedEvent -= OnListModelModified;
					ReleaseAllRenderers();
				}

				ListModel = listModel;
				if (listModel != null)
				{
					listModel.ModelModifiedEvent += OnListModelModified;
					BuildList();
				}
			}
		}

		public ListCellRenderer<T> GetRenderer(int elementIndex)
		{
			if (elementIndex >= 0 && elementIndex < renderers.Count)
			{
				return renderers[elementIndex];
			}

			return null;
		}

		public ListCellRenderer<T> GetRenderer(Func<T, bool> selector)
		{
			foreach (var renderer in Renderers)
			{
				if (selector(renderer.CellData))
				{
					return renderer;
				}
			}

			return null;
		}

		//PRIVATE/INTERNAL

		private IListCellFactory<T> cellFactory;
		private readonly List<ListCellRenderer<T>> renderers;

		private void BuildList()
		{
			// Appends renderers in model order without setting sibling indexes. It starts from the
			// empty list left by construction or by ReleaseAllRenderers.
			for (var index = 0; index < ListModel.ElementCount; index++)
			{
				var modelElement = ListModel.GetElement(index);
				renderers.Add(cellFactory.CreateRenderer(modelElement));
			}
		}

		private void OnListModelModified(ListModelEvent evt)
		{
			switch (evt.EvenType)
			{
				case EListModelEvents.ElementAdded:
					OnElementAdded(evt);
					break;

				case EListModelEvents.ElementRemoved:
					OnElementRemoved(evt);
					break;

				case EListModelEvents.ElementModified:
					OnElementModified(evt);
					break;
			}
		}

		private void OnElementAdded(ListModelEvent evt)
		{
			// The model has already inserted the element when it dispatches, so reading by index
			// gets the new element. Setting the sibling index keeps hierarchy order equal to model
			// order.
			var element = ListModel.GetElement(evt.ElementIndex);
			var newRenderer = cellFactory.CreateRenderer(element);
			renderers.Insert(evt.ElementIndex, newRenderer);
			newRenderer.gameObject.transform.SetSiblingIndex(evt.ElementIndex);
		}

		private void OnElementRemoved(ListModelEvent evt)
		{
			// The element is already gone from the model, so the event index is the only way to
			// find its renderer.
			var removedRenderer = renderers[evt.ElementIndex];
			renderers.RemoveAt(evt.ElementIndex);
			cellFactory.ReleaseRenderer(removedRenderer);
		}

		private void OnElementModified(ListModelEvent evt)
		{
			var updatedRenderer = renderers[evt.ElementIndex];
			updatedRenderer.OnDataUpdated();
		}

		private void ReleaseAllRenderers()
		{
			foreach (var renderer in renderers)
			{
				cellFactory.ReleaseRenderer(renderer);
			}

			renderers.Clear();
		}
	}
}
