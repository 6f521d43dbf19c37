/*
 * Adapts typed renderer callbacks to the factory's RendererCallback<T>. Each wrapper casts the
 * renderer with 'as' and calls the callback only when the renderer is a U, so renderers of other
 * types are skipped silently.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.api;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
	public static class ICellFactoryExtensions
	{
		public static void SetRendererCreatedCallback<T, U>(this IListCellFactory<T> factory, Action<U> callback)
			where U : ListCellRenderer<T>
		{
			RendererCallback<T> rendererCallback = (renderer) =>
			{
				var castedRenderer = renderer as U;
				if (castedRenderer != null)
				{
					callback(castedRenderer);
				}
			};

			factory.SetRendererCreatedCallback(rendererCallback);
		}

		public static void SetRendererReleasedCallback<T, U>(this IListCellFactory<T> factory, Action<U> callback)
			where U : ListCellRenderer<T>
		{
			RendererCallback<T> rendererCallback = (renderer) =>
			{
				var castedRenderer = renderer as U;
				if (castedRenderer != null)
				{
					callback(castedRenderer);
				}
			};

			factory.SetRendererReleasedCallback(rendererCallback);
		}
	}
}
