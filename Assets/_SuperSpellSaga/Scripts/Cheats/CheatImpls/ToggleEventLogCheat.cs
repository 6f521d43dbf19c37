/*
 * Debug toggle that logs game events and watches the current event's countdown for sudden jumps.
 * Each Execute logs all events and flips isActive. It then subscribes to or unsubscribes from the
 * event-changed signal and the realtime timer. Finally it re-runs UpdateLoggedEvent on the current
 * event so the timer hook follows the new state. OnDeltaUpdate stores the latest timer delta,
 * which OnEventTimerUpdated prints beside each remaining-time report.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Galbezo.Scripts.Logger;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
	public class ToggleEventLogCheat : ICheat
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ToggleEventLogCheat));
		private bool isActive;

		public string Name => "Toggle Season Log";

		public void Execute()
		{
			LogCurrentEvents();

			isActive = !isActive;
			LOGGER.LogInfo(isActive ? "Event Logging ENABLED" : "Event Logging DISABLED");

			if(isActive)
			{
				GlobalContext.GetSignal<CurrentGameEventChangedSignal>().AddListener(UpdateLoggedEvent);
				GlobalContext.GetService<RealtimeTimerService>().AddListener(OnDeltaUpdate);
			}
			else
			{
				GlobalContext.GetSignal<CurrentGameEventChangedSignal>().RemoveListener(UpdateLoggedEvent);
				GlobalContext.GetService<RealtimeTimerService>().RemoveListener(OnDeltaUpdate);
			}

			var currentEvent = GlobalContext.GetService<GameEventService>().CurrentEvent;
			// On deactivation this also unhooks the tracked event's timer, because isActive is
			// already false when it would resubscribe.
			UpdateLoggedEvent(currentEvent);
		}

		private float lastDelta = 0;
		private float? lastRemaining = null;
		private GameEvent trackedEvent = null;

		private void UpdateLoggedEvent(GameEvent gameEvent)
		{
			LOGGER.LogInfo("Current game event changed!");
			LogCurrentEvents();

			// Always unhooked first, so an event is never subscribed twice and switching events
			// stops updates from the old one.
			if (trackedEvent != null)
				trackedEvent.OnTimerUpdated -= OnEventTimerUpdated;

			// Reset so the first tick of a new event is not compared against the previous event's
			// time.
			lastRemaining = null;

			trackedEvent = gameEvent;
			if (trackedEvent != null && isActive)
			{
				trackedEvent.OnTimerUpdated += OnEventTimerUpdated;
			}
		}

		private void LogCurrentEvents()
		{
			string eventList = string.Empty;
			foreach (var existingEvent in GlobalContext.GetService<GameEventService>().Events.GetAll())
			{
				eventList += $"\n{existingEvent}";
			}
			LOGGER.LogInfo($"Current Events:{eventList}");
		}

		private void OnEventTimerUpdated(float remaining)
		{
			LOGGER.LogInfo($"{trackedEvent}\n" +
				$"Remaining: {remaining}, " +
				$"Last Δ: {lastDelta}s");

			// Warns when the remaining time drops by more than 2 seconds between reports, for
			// example from 100 to 97.5. A null lastRemaining skips the first tick.
			if (lastRemaining != null && remaining + 2 < lastRemaining)
			{
				LOGGER.LogWarning("Event's remaining time jumped! " +
					$"--> Δ={lastDelta}, " +
					$"Last Time={lastRemaining}s, Current Time={remaining}s");
			}

			lastRemaining = remaining;
		}

		private void OnDeltaUpdate(float delta)
		{
			lastDelta = delta;
		}
	}
}
