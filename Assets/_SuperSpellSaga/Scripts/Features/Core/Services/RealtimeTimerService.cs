/*
 * Reports wall-clock time between calls to listeners, in seconds. A repeating one-second
 * TimerService timer drives Update, which measures with DateTime.Now. A 30-second gap between
 * ticks, such as when no updates ran, therefore arrives as one 30-second delta.
 */
using System;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Services {
	public class RealtimeTimerService : IService, IDisposable {
		private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RealtimeTimerService));

		private DateTime lastUpdateTime;
		private List<Action<float>> listeners;
		private List<Action<float>> dispatchList;
		private TimerHandle timerHandle;

		public RealtimeTimerService() {
			this.lastUpdateTime = DateTime.Now;
			this.listeners = new List<Action<float>>();
			this.dispatchList = new List<Action<float>>();
			this.timerHandle = GlobalContext.GetService<TimerService>().AddTimer(this.Update, 1f, true);
		}

		public void Dispose() {
			// The null check lets a second Dispose call skip the removal.
			if (this.timerHandle != null) {
				GlobalContext.GetService<TimerService>().RemoveTimer(this.timerHandle);
				this.timerHandle = null;
			}
		}

		public void AddListener(Action<float> listener) {
			if (this.listeners.Contains(listener)) {
				LOGGER.LogWarning("Trying to add listener twice! Please check!");
				return;
			}
			this.listeners.Add(listener);
		}

		public void RemoveListener(Action<float> listener) {
			this.listeners.Remove(listener);
		}
		
		private void Update() {
			var now = DateTime.Now;
			var diff = new TimeSpan(now.Ticks - this.lastUpdateTime.Ticks);
			// A zero or negative difference, such as after the clock moves back, skips dispatch
			// and keeps the old timestamp.
			if (diff.TotalMilliseconds > 0) {
				this.lastUpdateTime = now;
				var totalSeconds = (float) diff.TotalMilliseconds / 1000f;
				// Listeners are copied first, so a listener may add or remove listeners during
				// dispatch without disturbing the loop.
				this.dispatchList.AddRange(this.listeners);
				foreach (var listener in this.dispatchList) {
					listener(totalSeconds);
				}
				this.dispatchList.Clear();
			}
		}
	}
}
