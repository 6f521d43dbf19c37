/*
 * Runs a repeating TimerService timer at MatchTypes.TICK_TIME and, on each fire, calls the
 * Tickable action only when every tick condition is fulfilled; otherwise that fire does nothing.
 * StartTick creates the timer and StopTick removes it, so StartTick has to run first, and Tickable
 * must be set before the first fire.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Game.Match {

	public class MatchTicker {
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MatchTicker));

		private List<ICondition> tickConditions;
		private TimerHandle tickHandle;

		public Action Tickable { get; set; }


		public MatchTicker(List<ICondition> tickConditions) {
			this.tickConditions = tickConditions;
		}

		public void StartTick() {
			LOGGER.LogInfo("Start Ticking!");

			tickHandle = GlobalContext.GetService<TimerService>().AddTimer(Tick, MatchTypes.TICK_TIME, true, -1f, true);
		}

		public void StopTick() {
			LOGGER.LogInfo("Stop Ticking!");
			GlobalContext.GetService<TimerService>().RemoveTimer(tickHandle);
			tickHandle = null;
		}



		/// <summary>
		/// An empty condition list lets every fire through, and the first unfulfilled condition
		/// ends the check early.
		/// </summary>
		protected virtual void Tick() {
			foreach (ICondition condition in tickConditions) {
				if (!condition.IsFullfilled()) {
					return;
				}
			}

			Tickable.Invoke();
		}
	}

}
