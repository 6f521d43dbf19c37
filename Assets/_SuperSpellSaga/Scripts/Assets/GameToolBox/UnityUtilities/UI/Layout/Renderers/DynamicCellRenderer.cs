/*
 * Base view for a virtualized cell, tracking the data item bound to it so that apply, update and
 * release hooks fire in order. SetData always releases the current item before binding the next,
 * and it runs the apply and update hooks only for non-null data. The generic subclass casts the
 * item to T once and gives derived views a typed field and typed callbacks.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers
{
	public class DynamicCellRenderer : AWidget
	{
		private object data;

		public Vector2 GetPreferredSize()
		{
			return this.RectTransform.rect.size;
		}

		protected override void DestroyWidget()
		{
			base.DestroyWidget();

			ReleaseData();
		}

		public void SetData(object data)
		{
			// Make sure we release before applying the new data
			ReleaseData();

			this.data = data;

			if (this.data != null)
			{
				OnDataApplied(data);
				OnDataUpdated();
			}
		}

		/// <summary>
		/// OnReleased runs only when data is bound, so repeated release calls, and the one made on
		/// destroy, do nothing.
		/// </summary>
		public void ReleaseData()
		{
			if(data != null)
			{
				OnReleased();
				data = null;
			}
		}

		public void UpdateData()
		{
			if(data != null)
			{
				OnDataUpdated();
			}
		}

		protected virtual void OnDataApplied(object data) { }
		protected virtual void OnDataUpdated() { }
		protected virtual void OnReleased() { }
	}

	/// <summary>
	/// The typed item lives in its own field; the base class keeps the untyped reference that
	/// guards release.
	/// </summary>
	public class DynamicCellRenderer<T> : DynamicCellRenderer
	{
		protected T data;

		protected sealed override void OnDataApplied(object data)
		{
			this.data = (T)data;
			OnDataApplied();
		}

		protected sealed override void OnReleased()
		{
			OnDataReleased(this.data);

			// The typed field is reset after the release callback, so OnDataReleased still
			// receives the old item.
			this.data = default(T);
		}

		protected virtual void OnDataReleased(T releasedData) { }
		protected virtual void OnDataApplied() { }
	}
}
