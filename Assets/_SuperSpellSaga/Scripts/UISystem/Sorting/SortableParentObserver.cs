/*
 * Passes Unity's children-changed message on to registered listeners. It removes itself once
 * nobody listens: when the last listener is removed, or when children change with no listener. It
 * uses Destroy in play mode and DestroyImmediate in edit mode, where Destroy is not allowed.
 */
#pragma warning disable 618, 612

using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Sorting
{
	public class SortableParentObserver : MonoBehaviour
	{
		private event Action onChildrenChanged;

		public void AddChangeListener(Action listener)
		{
			onChildrenChanged += listener;
		}

		public void RemoveChangeListener(Action listener)
		{
			onChildrenChanged -= listener;

			if (onChildrenChanged == null)
			{
				SafeDestroy();
			}
		}

		private void OnTransformChildrenChanged()
		{
			if (onChildrenChanged != null)
			{
				onChildrenChanged.Invoke();
			}
			else
			{
				SafeDestroy();
			}
		}

		protected void OnDestroy()
		{
			onChildrenChanged = null;
		}

		private void SafeDestroy()
		{
			if (Application.isPlaying)
			{
				Destroy(this);
			}
			else
			{
				DestroyImmediate(this);
			}
		}
	}
}
