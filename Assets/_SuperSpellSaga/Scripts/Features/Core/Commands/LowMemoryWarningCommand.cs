/*
 * Responds to a low-memory warning. It logs the used heap, the heap size and the total allocated
 * memory, then frees memory unless a scene is loading or the loading screen is active; in that
 * case it only logs a second warning.
 */
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Commands {
	
	public class LowMemoryWarningCommand : ICommand {
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LowMemoryWarningCommand));
		
		public void Execute() {
			// Bytes per megabyte (1024 × 1024), so 52,428,800 bytes logs as 50mb.
			float toMb = 1_048_576.0f;
			float used = Profiler.usedHeapSizeLong / toMb;
			float heap = Profiler.GetMonoHeapSizeLong() / toMb;
			float allocated = Profiler.GetTotalAllocatedMemoryLong() / toMb;
			LOGGER.LogWarning("Received low memory warning!!! HeapUsed=" + used + "mb, HeapSize=" + heap + "mb, AllocatedPools=" + allocated + "mb");
			// Both checks must pass to reach the early return; otherwise execution falls through
			// to the warning at the end.
			if (!GlobalContext.GetModel<ISceneModel>().IsLoadingScene) {
				if (SceneManager.GetActiveScene().name != Constants.Scenes.LoadingScreen.SceneName) {
					LOGGER.LogInfo("Force garbage collection and asset unloading.");
					Resources.UnloadUnusedAssets();
					System.GC.Collect();
					return;
				}
			}
			LOGGER.LogWarning("Memory warning received while loading scene. Active scene: {0}!", SceneManager.GetActiveScene());
		}
	}
}
