/*
 * Starts loading a match. It first dispatches ConfigureMatchSignal with the game mode and
 * participants, then BeforeLoadingMatchSceneSignal, and only after that requests the game scene,
 * either at once or from a timer. The scene request always asks for asynchronous loading without
 * the curtain.
 */
#region

using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries;
using Registries = GameUtilities.Communication.Registries;
using Galbezo.Scripts.Logger;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Commands
{
	public class LoadMatchCommand : ICommand<MatchLoadParameters>
	{
		private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LoadMatchCommand));

		#region Implementation of ICommand<in MatchLoadParameters>

		public void Execute(MatchLoadParameters parameters)
		{
			Registries.impl.GlobalContext.GetSignal<ConfigureMatchSignal>().Dispatch(parameters.GameMode, parameters.Participants);
			Registries.impl.GlobalContext.GetSignal<Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals.BeforeLoadingMatchSceneSignal>().Dispatch();
			
			// A delay of zero or below loads at once. A delay of 1.5, for example, schedules
			// LoadGameScene on TimerService so the scene request goes out 1.5 s later, after both
			// signals have already been dispatched.
			if (parameters.LoadingDelay <= 0)
			{
				LoadGameScene();
			}
			else
			{
				LOGGER.LogInfo("Delaying match loading by {0}s", parameters.LoadingDelay);
				Registries.impl.GlobalContext.GetService<TimerService>()
				           .AddTimer(LoadGameScene, parameters.LoadingDelay);
			}
		}

		private void LoadGameScene()
		{
			LOGGER.LogInfo("Loading match scene.");

			Registries.impl.GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(new LoadSceneVO(Constants.Scenes.Game)
				{
					AsyncLoading = true,
					ShowCurtain = false
				});
		}

		#endregion
	}
}
