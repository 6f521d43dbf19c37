/*
 * Lifecycle hooks for list cells that do nothing by default. OnCreated runs Initialize only the
 * first time per instance, and destroying the object triggers OnReleased.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
	public class ListCellRendererComponent : MonoBehaviour
	{
		//INTERNAL

		private bool isInitialized;

		//IMPL

		protected void OnDestroy()
		{
			OnReleased();
		}

		//PUBLIC

		public virtual void OnDataUpdated()
		{
		}

		public virtual void OnDataApplied()
		{
		}

		public virtual void OnCreated()
		{
			if (!isInitialized)
			{
				isInitialized = true;

				Initialize();
			}
		}

		public virtual void OnReleased()
		{
		}

		//INTERNAL

		protected virtual void Initialize()
		{
		}
	}
}
