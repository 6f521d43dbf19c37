/*
 * Turns a pause flag into background bookkeeping: a pause marks the shared application state as
 * backgrounded, stamps the wall clock time and dispatches the to-background signal, while a return
 * clears the flag and dispatches the from-background signal with the time spent away.
 */
#region

using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries;
using Registries = GameUtilities.Communication.Registries;
using Galbezo.Scripts.Logger;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Commands
{
	public class GameInBackgroundCommand : ICommand<bool>
	{
		/// <summary>
		/// Supplied by the caller; only its IsInBackground flag is written here.
		/// </summary>
		private readonly ApplicationState applicationState;

		private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GameInBackgroundCommand));
		/// <summary>
		/// Seeded at construction so a return without an earlier pause measures from creation.
		/// </summary>
		private DateTime backgroundStartTime;

		#region Constructor

		public GameInBackgroundCommand(ApplicationState applicationState)
		{
			this.applicationState = applicationState;
			this.backgroundStartTime = DateTime.Now;
		}

		#endregion

		#region Implementation of ICommand<in bool>

		public void Execute(bool isPaused)
		{
			if (isPaused)
			{
				OnWentToBackground();
			}
			else
			{
				OnReturnFromBackground();
			}
		}

		#endregion

		private void OnWentToBackground()
		{
			applicationState.IsInBackground = true;

			// Overwritten on every pause, so after two pauses in a row the return measures from
			// the second.
			this.backgroundStartTime = DateTime.Now;

			LOGGER.LogInfo("App is now in background!");

			Registries.impl.GlobalContext.GetSignal<GameToBackgroundSignal>().Dispatch();
		}

		private void OnReturnFromBackground()
		{
			applicationState.IsInBackground = false;

			// Wall clock time, so a change to the device clock while backgrounded changes the
			// result.
			TimeSpan timeInBackground = DateTime.Now - backgroundStartTime;

			LOGGER.LogInfo("The App was {0} in background!", timeInBackground);

			// Listeners get the elapsed span, e.g. a pause at 10:00:00 and a return at 10:05:30
			// gives 00:05:30.
			Registries.impl.GlobalContext.GetSignal<GameFromBackgroundSignal>().Dispatch(timeInBackground);
		}
	}
}
