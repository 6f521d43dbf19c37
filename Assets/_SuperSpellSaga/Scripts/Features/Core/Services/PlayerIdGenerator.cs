/*
 * Builds player ids from the device identifier, the current DateTime.Now tick count and a per-tick
 * index, so calls within the same tick still differ: two calls at tick T end in T_0 and T_1.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using GameUtilities.Communication.Services.api;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Services {
	public class PlayerIdGenerator : IService {
		private long lastGeneratedIdTimestamp;
		private int tickIdIndex;

		public PlayerIdGenerator() {
			this.lastGeneratedIdTimestamp = 0;
			this.tickIdIndex = 0;
		}

		public PlayerId GenerateId() {
			var ticks = DateTime.Now.Ticks;
			if (ticks == this.lastGeneratedIdTimestamp) {
				this.tickIdIndex++;
			}
			else {
				this.tickIdIndex = 0;
			}
			var rawId = $"{SystemInfo.deviceUniqueIdentifier}_{ticks}_{this.tickIdIndex}";
			this.lastGeneratedIdTimestamp = ticks;
			return new PlayerId(rawId);
		}
	}
}
