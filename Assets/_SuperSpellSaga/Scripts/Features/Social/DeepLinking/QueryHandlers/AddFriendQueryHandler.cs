/*
 * Turns an add-friend deep link into a scheduled menu action. When that action runs, it dispatches
 * AddFriendSignal with the link's tag and token. Handling at game start behaves exactly as
 * handling at runtime.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.QueryHandlers
{
	public class AddFriendQueryHandler : QueryHandler
	{
		static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AddFriendQueryHandler));

		public override void HandleAtRuntime(Query query)
		{
			LOGGER.LogInfo("OnAddFriend with query " + query);

			string tag = query.GetParameter("tag");
			string token = query.GetParameter("token");

			// Both values must be non-null and non-empty. Otherwise the link is only logged and
			// nothing is scheduled.
			if (ValidateParameters(tag, token))
			{
				LOGGER.LogInfo("OnAddFriend, tag: {0}, token: {1}", tag, token);

				var menuActionService = GlobalContext.GetService<MenuActionService>();
				// The signal is not sent now: the lambda captures tag and token and dispatches
				// them only when the menu action service runs the action.
				menuActionService.ScheduleAction(new DelegatedMenuAction(
					() =>
					{
						var addFriendSignal = GlobalContext.GetSignal<AddFriendSignal>();
						addFriendSignal.Dispatch(tag, token);
					}));
			}
			else
			{
				LOGGER.LogInfo("Adding Friend failed: Tag = {0}, Token = {1}!", tag, token);
			}
		}

		public override void HandleAtStart(Query query, GameLoadParameters parameters)
		{
			HandleAtRuntime(query);
		}
	}
}
