/*
 * Base type for deep-link handlers. It declares a runtime entry point and a start entry point that
 * also receives the game load parameters.
 */
using Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.QueryHandlers
{
	public abstract class QueryHandler
	{
		public abstract void HandleAtRuntime(Query query);
		
		public abstract void HandleAtStart(Query query, GameLoadParameters parameters);

		/// <summary>
		/// Returns false as soon as any value is null or empty. With no arguments it returns true.
		/// </summary>
		protected bool ValidateParameters(params string[] values)
		{
			foreach (var value in values)
			{
				if (string.IsNullOrEmpty(value))
				{
					return false;
				}
			}

			return true;
		}
	}
}
